using System;
using System.Windows.Forms;
using System.Collections;
using NorroRix.Cipher;
using NorroRix.Globalization;

namespace NorroRix.Security
{
	///<summary>This class provides a high level of accessibility for user accounts. </summary>
	public partial class Security
	{
		///<summary>A delegate for the UserCreatedEvent. </summary>
		///<param name="UserObj">The User object that was created. </param>
		public delegate void UserCreatedEventHandler (User UserObj);
		///<summary>A delegate for the UserDeletedEvent. </summary>
		///<param name="UserObj">The User object that was deleted. </param>
		public delegate void UserDeletedEventHandler (User UserObj);
		///<summary>A delegate for the UserEditedEvent. </summary>
		///<param name="UserObj">The User object that was edited. </param>
		public delegate void UserEditedEventHandler  (User UserObj);
		///<summary>A delegate for the LoggedInEvent. </summary>
		///<param name="UserObj">The new User object that was logged in. </param>
		public delegate void UserLogOutEventHandler  (User UserObj);
		
		///<summary>An event raised when a User is created. A subscriber implements a callback function for this event. </summary>
		public static event UserCreatedEventHandler UserCreatedEvent;
		///<summary>An event raised when a User is deleted. A subscriber implements a callback function for this event. </summary>
		public static event UserDeletedEventHandler UserDeletedEvent;
		///<summary>An event raised when a User is edited. A subscriber implements a callback function for this event. </summary>
		public static event UserEditedEventHandler  UserEditedEvent;
		///<summary>An event raised when a User is has logged off. A subscriber implements a callback function for this event. </summary>
		public static event UserLogOutEventHandler  UserLogOutEvent;

		// fires our events
		protected static void OnUserCreated (User UserObj) { if (UserCreatedEvent != null) UserCreatedEvent(UserObj); }
		protected static void OnUserEdited  (User UserObj) { if (UserEditedEvent  != null) UserEditedEvent (UserObj); }
		protected static void OnUserDeleted (User UserObj) { if (UserDeletedEvent != null) UserDeletedEvent(UserObj); }
		protected static void OnUserLogOut  (User UserObj) { if (UserLogOutEvent  != null) UserLogOutEvent (UserObj); }

		/// <summary>
		/// Signed-in users, keyed by user name. The name is the only key, so a second user with the
		/// same name can't be held at once.
		/// </summary>
		private static Hashtable _Tokens = new Hashtable();	// keep track of tokens
		private static string _ConfigPath = string.Empty;
	  /// <summary>
	  /// Every public entry point below throws ERR_111 while this is null, so ResourceFolder must
	  /// be set first. User.Logout also reads it.
	  /// </summary>
	  static public PLResourceManager _RM = null;

	  #region Property settings.

	  /// <summary>The config path uses a Key value pair each line. The file is used to configure all supporting libraries in NorroRix.</summary> 
	  ///<value>The full path and file name. </value>
	  public static string ConfigPath
	  {
		get { return _ConfigPath;}
		set { _ConfigPath = value;}
	  }

	  /// <summary>This property tells the security library where to find its satellite resource dlls. </summary>
	  public static string ResourceFolder
	  {
		set 
		{
		  // An empty string selects the low-level resource manager; any other value is used as the
		  // application's resource path. A null value throws here, since Length is read before any
		  // check.
		  if (value.Length == 0)
			_RM = new PLResourceManager("norrorix.security", true);			// low level
		  else
			_RM = new PLResourceManager("norrorix.security", value);			// with application
		}
	  }
	  #endregion properties

	  ///<summary>Converts the encrypted password into a string. </summary>
	  ///<param name="EncryptedPassword">The encrypted password byte array. </param>
	  ///<returns>The original password string.</returns>
	  public static string DeFandangoIt(object EncryptedPassword)
	  {
		try 
		{
		  BlowFish bf = new BlowFish();
		  byte[] encblob = (byte[]) EncryptedPassword;
		  return bf.Decrypt(encblob);
		}
		catch (Exception e)
		{
		  throw new PMOApplicationException(e.Message, System.Diagnostics.EventLogEntryType.Error);
		}
	  }
		///<summary>Logs in the user and returns the A User object with the active credentials. </summary>
		///<param name="UserName">The string name of the user account.</param>
		///<returns>The A User object with the active credentials.</returns>
		public static void ShowLoginDialog(out string UserName)
		{
		  if (_RM == null)
			throw new PMOApplicationException("[ERR_111] "+"The resource folder location has not or can not be initialized.", System.Diagnostics.EventLogEntryType.Error);


		  frmLogin OwnerForm = new frmLogin();

		  // Modal, so UserName is read only after the dialog closes.
		  OwnerForm.ShowDialog();	// no parent, show normally...
	
		  UserName = OwnerForm.UserName;
		  OwnerForm.Dispose();
		}

		///<summary>Logs in the user and returns the A User object with the active credentials. </summary>
		///<param name="UserID">The int ID of the user account.</param>
		///<returns>The A User object with the active credentials.</returns>
		public static void ShowLoginDialog(out int UserID)
		{
		  if (_RM == null)
			throw new PMOApplicationException("[ERR_111] "+"The resource folder location has not or can not be initialized.", System.Diagnostics.EventLogEntryType.Error);


		  frmLogin OwnerForm = new frmLogin();

		  OwnerForm.ShowDialog();	// no parent, show normally...
	
		  UserID = OwnerForm.UserID;
		  OwnerForm.Dispose();
		}
		///<summary>Gets the User with the given name if one can be found. </summary>
		///<param name="UserName">The name of the User.</param>
		///<returns>A User object or null will null if no User can be found. </returns>
		public static User GetUser(string UserName)
		{
		  if (_RM == null)
			throw new PMOApplicationException("[ERR_111] "+"The resource folder location has not or can not be initialized.", System.Diagnostics.EventLogEntryType.Error);


		  // Only looks among signed-in users; a name that isn't signed in gives null, not a store
		  // lookup.
		  if (_Tokens.ContainsKey(UserName))
			return (User) _Tokens[UserName];
		  return null;
		}

		///<summary>Gets the User with the given ID if one can be found. </summary>
		///<param name="UserID">The ID of the User.</param>
		///<returns>A User object or null will null if no User can be found. </returns>
		public static User GetUser(int UserID)
		{
		  if (_RM == null)
			throw new PMOApplicationException("[ERR_111] "+"The resource folder location has not or can not be initialized.", System.Diagnostics.EventLogEntryType.Error);


		  // Signed-in users are found first by a linear scan of the table. Otherwise the
		  // out-parameter overload is asked, and the user it returns is not added to the table.
		  foreach(User u in _Tokens.Values)
			if ( u.UserID.CompareTo(UserID) == 0 )
			  return u;
		
		  User oUser = null;

		  GetUser(UserID, out oUser);

		  return oUser;
		}

		///<summary>Logs in the user and returns the A User object with the active credentials. </summary>
		///<param name="UserName">The string name of the user account.</param>
		///<param name="Password">The string password of the account.</param>
		///<param name="UserAccount">The User object containing the credentials.</param>
		///<returns>True if there was a successful login, else false.</returns>
		public static bool Login(string UserName, string Password, out User UserAccount)
		{
		  if (_RM == null)
			throw new PMOApplicationException("[ERR_111] "+"The resource folder location has not or can not be initialized.", System.Diagnostics.EventLogEntryType.Error);


		  // A user who is already signed in still has the password checked again. On success the
		  // cached object is returned, not a new one.
		  UserAccount = GetUser(UserName);

		  if (UserAccount != null)
		  {
			int UserID = -1;
			int Level = -1;

			if (ValidateUserAccount(UserName, Password, out UserID, out Level))
			  return true;

			// A wrong password for a signed-in user leaves that user signed in; only the out value
			// is cleared.
			UserAccount = null;
			return false;
		  }
		  else
		  {
			if (Login(UserName, Password))
			{
			  // Login(name, password) has just stored the user under this exact name, so the
			  // lookup finds it.
			  UserAccount = (User) _Tokens[UserName];
			  return true;
			}
			else
			{
			  return false;
			}
		  }
		}
		///<summary>Logs in the user and returns the A User object with the active credentials. </summary>
		///<param name="UserName">The string name of the user account.</param>
		///<param name="Password">The string password of the account.</param>
		///<returns>True if there was a successful login, else false.</returns>
		public static bool Login(string UserName, string Password)
		{
		  if (_RM == null)
			throw new PMOApplicationException("[ERR_111] "+"The resource folder location has not or can not be initialized.", System.Diagnostics.EventLogEntryType.Error);


		  int UserID = -1;						// this holds id returned
		  int Level = -1;						// this holds the database saved level

		  if (ValidateUserAccount(UserName, Password, out UserID, out Level))
		  {
			// The level saved in the account store decides the privileges, not anything the caller
			// passes.
			User oUser = new User(UserID, UserName, Password, Level);

			if (oUser == null)
			  return false;

			// These handlers route a user's own edit, delete and logout events to the static
			// events here. The delete and logout handlers also drop the user from _Tokens.
			oUser.EditedEvent += new User.EditedEventHandler(User_EditedEvent);			// add the callbacks
			oUser.DeletedEvent += new User.DeletedEventHandler(User_DeletedEvent);
			oUser.LogOutEvent += new User.LogOutEventHandler(User_LogOutEvent);

			// Hashtable.Add throws ArgumentException if this name is already stored. A direct call
			// for a user who is already signed in therefore throws instead of returning false.
			_Tokens.Add(UserName, oUser);			// save it
		  }
		  else
		  {
			return false;
		  }
		  return true;
		}

		///<summary>Logs out the User. </summary>
		///<param name="UserName">The string name of the user account.</param>
		///<returns>True if the credentials were removed, else false.</returns>
		public static bool Logout(string UserName)
		{
		  if (_RM == null)
			throw new PMOApplicationException("[ERR_111] "+"The resource folder location has not or can not be initialized.", System.Diagnostics.EventLogEntryType.Error);


		  bool bRetValue = true;
		  User UserAccount = GetUser(UserName);

		  // A name that isn't signed in counts as success, so logging out twice returns true both
		  // times.
		  if (UserAccount != null)
			bRetValue = UserAccount.Logout();

		  return bRetValue;
		}

		// user created callback
		private static void User_CreatedEvent(User UserObj)
		{
			OnUserCreated(UserObj);	// call the Publishing Wrapper
		}
		// user was edited event
		private static void User_EditedEvent(User UserObj)
		{
			OnUserEdited(UserObj);	// call the Publishing Wrapper
		}
		// user was deleted event
		private static void User_DeletedEvent(User UserObj)
		{
			// The token is removed before subscribers are told, so a handler calling GetUser with
			// this name gets null.
			if (_Tokens.ContainsKey(UserObj.UserName))
				_Tokens.Remove(UserObj.UserName);

			OnUserDeleted(UserObj);	// call the Publishing Wrapper
		}
		// user was logged out event
		private static void User_LogOutEvent(User UserObj)
		{
		  // The same order as deletion: the token goes first, then the static logout event fires.
		  if (_Tokens.ContainsKey(UserObj.UserName))
			_Tokens.Remove(UserObj.UserName);

		  OnUserLogOut(UserObj);	// call the Publishing Wrapper
		}
	}
}
