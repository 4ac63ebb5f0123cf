using ValreNex.Application.SecurityInterfaces;

namespace NorroRix.Security
{
	/// <summary>
	/// Adapts the static Security class to the AbstractSecurity interface. It holds no state of its
	/// own, so all instances share the one signed-in table.
	/// </summary>
	public class SecurityWrapper : AbstractSecurity
	{
		/// <summary>Gets the User with the given ID if one can be found. </summary>
    	/// <param name="UserID">The ID of the User.</param>
		/// <returns>A User object or null will null if no User can be found. </returns>
		override public AbstractUser GetUser(int UserID)
		{
			// User derives from AbstractUser, so the result is returned without a cast. A null
			// result passes through unchanged.
			return Security.GetUser(UserID);
		}

		/// <summary>Gets the User with the given name if one can be found. </summary>
    	/// <param name="UserName">The name of the User.</param>
		/// <returns>A User object or null will null if no User can be found. </returns>
		override public AbstractUser GetUser(string UserName)
		{
			return Security.GetUser(UserName);
		}

		/// <summary>Logs in the user and returns the A User object with the active credentials. </summary>
		/// <param name="UserName">The string name of the user account.</param>
		/// <param name="Password">The string password of the account.</param>
		/// <returns>True if there was a successful login, else false.</returns>
		override public bool Login(string UserName, string Password)
		{
			return Security.Login(UserName, Password);
		}

		/// <summary>Logs in the user and returns the A User object with the active credentials. </summary>
		/// <param name="UserName">The string name of the user account.</param>
		/// <param name="Password">The string password of the account.</param>
		/// <param name="UserAccount">The User object containing the credentials.</param>
		/// <returns>True if there was a successful login, else false.</returns>
		override public bool Login(string UserName, string Password, out AbstractUser UserAccount)
		{
			User oUser = null;
			bool result = Security.Login(UserName, Password, out oUser);
			// The implicit upcast keeps the same object, so the wrapper hands out the instance
			// held in the signed-in table. On failure it passes on null.
			UserAccount = oUser; // no cast needed, oUser is already an AbstractUser

			return result;
		}

		/// <summary>Logs out the User. </summary>
		/// <param name="UserName">The string name of the user account.</param>
		/// <returns>True if the credentials were removed, else false.</returns>
		override public bool Logout(string UserName)
		{
			return Security.Logout(UserName);
		}

		/// <summary> This property tells the security library where to find its satellite resource dlls.</summary>   
		/// <value>Satellite resource dlls full path. (Write Only)</value>
		override public string ResourceFolder { set { Security.ResourceFolder = value; } }

		/// <summary>Logs in the user and returns the A User object with the active credentials. </summary>
		/// <param name="UserID">The ID of the user that logged in.</param>
		/// <returns>None.</returns>
		override public void ShowLoginDialog(out int UserID)
		{
		  // The dialog call fails with ERR_111 until ResourceFolder has been set through this
		  // wrapper or on Security.
		  Security.ShowLoginDialog(out UserID);	// call client code
		}

		/// <summary>Logs in the user and returns the A User object with the active credentials. </summary>
		/// <param name="UserName">The name of the user that logged in.</param>
		/// <returns>None.</returns>
		override public void ShowLoginDialog(out string UserName)
		{
		  Security.ShowLoginDialog(out UserName);	// call client code
		}

		/// <summary>Determines if the User/Password combination is valid. </summary>
		/// <param name="UserName">The name for the User.</param>
		/// <param name="Password">The password associated with the User.</param>
		/// <param name="UserID">The ID for the User.</param>
		/// <param name="Level">The numerical security level of the User. </param>
		/// <returns>True if valid account, else false.</returns>
		override public bool ValidateUserAccount(string UserName, string Password, out int UserID, out int Level)
		{
			// Resolved against Security's own ValidateUserAccount. This wrapper only forwards the
			// call.
			return Security.ValidateUserAccount(UserName, Password, out UserID, out Level);
		}

		/// <summary>Determines if the User/Password/Level combination is valid. </summary>
		/// <param name="UserName">The name for the User.</param>
		/// <param name="Password">The password associated with the User.</param>
		/// <param name="Level">The numerical security level of the User. </param>
		/// <param name="UserID">The ID for the User.</param>
		/// <returns>True if valid account, else false.</returns>
		override public bool ValidateUserAccount(string UserName, string Password, int Level, out int UserID)
		{
			int SavedLevel;
			// Both outputs come from the account store. UserID is set even when the level does not
			// match.
			bool result = ValidateUserAccount(UserName, Password, out UserID, out SavedLevel);
			// The credentials must be valid and the saved level must equal the requested one
			// exactly; a higher level does not satisfy a lower request.
			return result && SavedLevel == Level;
		}
	}
}
