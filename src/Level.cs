using System;
using ValreNex.FunctionalServices.Configuration;

namespace NorroRix.Security
{
	/// <summary>
	/// Summary description for Level.
	/// </summary>
	public partial class Level
	{
		///<summary>The numerial security level of the user. </summary>
		///<value>An integer level or SecurityLevel.UNAUTHORIZED_ACCOUNT as the default.</value>
		public int SecurityLevel
		{
			get { return _Level; }
		}
		///<summary>The string name of the user. </summary>
		///<value>The string name of the user. </value>
		public string Name
		{
			get { return _Name; }
		}
		/// <summary>
		/// A level is special when it appears in _SpecialSMSLevels. Such a level passes every
		/// privilege check, whatever its masks hold.
		/// </summary>
		private bool IsSpecialLevel()
		{
			foreach (int level in _SpecialSMSLevels)
			{
				if (level == _Level)
					return true;
			}

			return false;
		}

		/// <summary>
		/// This array's contents alone decide which levels count as special.
		/// </summary>
		private int[] _SpecialSMSLevels = new int[1];
		private int _Level = -1;
		private string _Name = string.Empty;
		/// <summary>
		/// Four mask words, one for each group selected by the top two bits of a privilege value.
		/// SecurityPrivileges.HasPrivilege indexes 0 to 3 here.
		/// </summary>
		private UInt32[] _Masks = new UInt32[4];

		public Level(int iLevel)
		{
			_Level = iLevel;			// set the level

			// A special level skips Init, so its masks stay as allocated. This is harmless because
			// HasPrivilege returns before reading them.
			if (IsSpecialLevel())		// if it's special, we're done
				return;

			Init();
		}
		///<summary>Determines if the user has the requested priveleges. </summary>
		///<param name="RequestedPrivilege">The requested privilege.</param>
		///<returns>True if the user has the priveleges, else false.</returns>
		public bool HasPrivilege(UInt32 RequestedPrivilege)
		{
			// Checked again on every call because the masks of a special level were never filled.
			if (IsSpecialLevel())		// if it's special, we can do anything.
				return true;

			return SecurityPrivileges.HasPrivilege(RequestedPrivilege, _Masks);
		}

		/// <summary>
		/// Reads Level.n.Name and Level.n.Masks (four hex words, one a group) from the config file.
		/// A level the file lacks keeps an empty name and zero masks.
		/// </summary>
		private void Init()
		{
			ConfigFile oConfig = new ConfigFile(Security.ConfigPath);
			string sName = oConfig.GetValue("Level." + _Level + ".Name");
			string sMasks = oConfig.GetValue("Level." + _Level + ".Masks");

			if (sName != null)
				_Name = sName;
			if (sMasks == null)
				return;

			string[] Words = sMasks.Split(',');
			for (int i = 0; i < _Masks.Length; i++)
				_Masks[i] = Convert.ToUInt32(Words[i].Trim(), 16);
		}
	}
}
