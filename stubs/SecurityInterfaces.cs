// Stand-in for the host application's ValreNex.Application.SecurityInterfaces: only the
// abstract members that SecurityWrapper and User override.
using System;

namespace ValreNex.Application.SecurityInterfaces
{
	///<summary>What the host application asks of its security library.</summary>
	public abstract class AbstractSecurity
	{
		///<summary>Gets the user with the given ID.</summary>
		public abstract AbstractUser GetUser(int UserID);
		///<summary>Gets the user with the given name.</summary>
		public abstract AbstractUser GetUser(string UserName);
		///<summary>Signs the user in.</summary>
		public abstract bool Login(string UserName, string Password);
		///<summary>Signs the user in and hands the user back.</summary>
		public abstract bool Login(string UserName, string Password, out AbstractUser UserAccount);
		///<summary>Signs the user out.</summary>
		public abstract bool Logout(string UserName);
		///<summary>Where the library finds its strings.</summary>
		public abstract string ResourceFolder { set; }
		///<summary>Signs a user in through a dialog and hands back the ID.</summary>
		public abstract void ShowLoginDialog(out int UserID);
		///<summary>Signs a user in through a dialog and hands back the name.</summary>
		public abstract void ShowLoginDialog(out string UserName);
		///<summary>Checks a name and password.</summary>
		public abstract bool ValidateUserAccount(string UserName, string Password, out int UserID, out int Level);
		///<summary>Checks a name, password and level.</summary>
		public abstract bool ValidateUserAccount(string UserName, string Password, int Level, out int UserID);
	}

	///<summary>A signed-in user as the host application sees it.</summary>
	public abstract class AbstractUser
	{
		///<summary>Whether the user holds the privilege.</summary>
		public abstract bool Authorized(UInt32 RequestedPrivilege);
		///<summary>Signs the user out.</summary>
		public abstract bool Logout();
		///<summary>Marks the user deleted.</summary>
		public abstract void Delete();
	}
}
