using System;
namespace NorroRix.Security
{
	///<summary> This class provides a list of available privileges. See the class User and
	///class SecurityLevel for more information about how to use this class.</summary>
	public class SecurityPrivileges
	{
		static private uint BIT = 1;
		/// <summary>
		/// After the static constructor runs this is 0xC0000000, the two group-selector bits.
		/// </summary>
		static private uint SECURITY_MASK_BITS = 3;			// 0b 0011
		/// <summary>
		/// Index 0 to 3 becomes the group tag placed in bits 30 and 31 by the static constructor.
		/// </summary>
		static private uint[] SECURITY_MASKS = { 0x0, 0x1, 0x1, 3};		// shifted into the top two bits below

		/// <summary>
		/// The results are SECURITY_MASKS = {0x0, 0x40000000, 0x80000000, 0xC0000000}: group n is
		/// tagged with n in the top two bits. Entry 2 shifts 1 by 31 to get binary 10; entries 1
		/// and 3 shift by 30.
		/// </summary>
		static SecurityPrivileges()
		{
			SECURITY_MASK_BITS <<= 30;			// 0xC0000000

			SECURITY_MASKS[0] = 0x0;								// 30 bits of 0
			SECURITY_MASKS[1] = SECURITY_MASKS[1] << 30;	// 30 bits shift left
			SECURITY_MASKS[2] = SECURITY_MASKS[2] << 31;	// 31 bits shift left
			SECURITY_MASKS[3] = SECURITY_MASKS[3] << 30;	// 30 bits shift left
		}

		///<summary>Used internally. </summary>
		///<param name="RequestedPrivilege">The specific privilege. </param>
		///<param name="CurrentPrivileges">SecurityPrivileges class. </param>
		///<returns>True if the user has the prilileges, else false.</returns>
		static public bool HasPrivilege(UInt32 RequestedPrivilege, UInt32[] CurrentPrivileges)
		{
			// The top two bits of the request pick which mask word is tested. The group bits stay
			// in the request, so a mask word must carry its own group tag as well as the privilege
			// bits. For example, CreateTOUSchedule is 0x40000200, so it needs both 0x40000000 and
			// 0x200 set in CurrentPrivileges[1]. Group 0 has a zero tag, so there only the
			// privilege bits matter.
			if ( (RequestedPrivilege & SECURITY_MASK_BITS) == SECURITY_MASKS[0])
			{
				if ( (CurrentPrivileges[0] & RequestedPrivilege) == RequestedPrivilege)
					return true;
			}
			else if ( (RequestedPrivilege & SECURITY_MASK_BITS) == SECURITY_MASKS[1])
			{
				if ( (CurrentPrivileges[1] & RequestedPrivilege) == RequestedPrivilege)
					return true;
			}
			else if ( (RequestedPrivilege & SECURITY_MASK_BITS) == SECURITY_MASKS[2])
			{
				if ( (CurrentPrivileges[2] & RequestedPrivilege) == RequestedPrivilege)
					return true;
			}
			else if ( (RequestedPrivilege & SECURITY_MASK_BITS) == SECURITY_MASKS[3])
			{
				if ( (CurrentPrivileges[3] & RequestedPrivilege) == RequestedPrivilege)
					return true;
			}
			// Every two-bit value matches one branch, so this is reached only when the selected
			// word lacks a bit.
			return false;
		}

	  #region properties used by the application for testing access

	  ///<summary> The privilege to create a new meter.</summary> 
	  ///<value>The privilege to create a new meter. (RW)</value>
	  static public UInt32 CreateSystem { get {return BIT | SECURITY_MASKS[0]; } }

	  ///<summary> The privilege to partition DB space.</summary> 
	  ///<value>The privilege to partition DB space. (RW)</value>
	  static public UInt32 DatabaseManagement { get {return (BIT << 20) | SECURITY_MASKS[0]; } }

	  ///<summary> The privilege to test communications.</summary> 
	  ///<value>The privilege to test communications. (RW)</value>
	  static public UInt32 SystemCommTest { get {return (BIT << 29) | SECURITY_MASKS[0]; } }

	  ///<summary> The privilege to silence alarm sounds.</summary> 
	  ///<value>The privilege to silence alarm sounds. (RW)</value>
	  static public UInt32 SilenceAlarms { get {return BIT | SECURITY_MASKS[1]; } }

	  ///<summary> The privilege to create a new schedule.</summary> 
	  ///<value>The privilege to create a new schedule. (RW)</value>
	  static public UInt32 CreateTOUSchedule { get {return (BIT << 9) | SECURITY_MASKS[1]; } }

	  ///<summary> The privilege to edit a schedule.</summary> 
	  ///<value>The privilege to edit a schedule. (RW)</value>
	  static public UInt32 EditTOUSchedule { get {return (BIT << 11) | SECURITY_MASKS[1]; } }

	  ///<summary> The privilege to delete a schedule.</summary> 
	  ///<value>The privilege to delete a schedule. (RW)</value>
	  static public UInt32 DeleteTOUSchedule { get {return (BIT << 10) | SECURITY_MASKS[1]; } }
	  ///<summary> The privilege to create a new report.</summary> 
	  ///<value>The privilege to create a new report. (RW)</value>
	  static public UInt32 CreateReport { get {return (BIT << 9) | SECURITY_MASKS[2]; } }
	  
	  ///<summary> The privilege to edit report.</summary> 
	  ///<value>The privilege to edit report. (RW)</value>
	  static public UInt32 EditReport { get {return (BIT << 11) | SECURITY_MASKS[2]; } }

	  ///<summary> The privilege to delete report.</summary> 
	  ///<value>The privilege to delete report. (RW)</value>
	  static public UInt32 DeleteReport { get {return (BIT << 10) | SECURITY_MASKS[2]; } }
	  ///<summary> The privilege to create a new hierarchy.</summary> 
	  ///<value>The privilege to create a new hierarchy. (RW)</value>
	  static public UInt32 CreateHierarchy { get {return (BIT << 9) | SECURITY_MASKS[3]; } }
	  
	  ///<summary> The privilege to edit hierarchy.</summary> 
	  ///<value>The privilege to edit hierarchy. (RW)</value>
	  static public UInt32 EditHierarchy { get {return (BIT << 11) | SECURITY_MASKS[3]; } }

	  ///<summary> The privilege to delete hierarchy.</summary> 
	  ///<value>The privilege to delete hierarchy. (RW)</value>
	  static public UInt32 DeleteHierarchy { get {return (BIT << 10) | SECURITY_MASKS[3]; } }
	  #endregion properties
    }
}
