using System;
using System.Reflection;
using NorroRix.Security;
using ValreNex.Application.SecurityInterfaces;

namespace NorroRix.Security.Example
{
	/// <summary>
	/// Does a host application's part: loads the library through SecurityWrapper, signs a user in
	/// (from the command line or through the login dialog), prints the user's privileges and signs
	/// the user out.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			Security.ConfigPath = args[0];
			AbstractSecurity oSecurity = new SecurityWrapper();
			oSecurity.ResourceFolder = "";

			string UserName;
			AbstractUser oUser = null;

			if (args.Length > 2)
			{
				UserName = args[1];
				oSecurity.Login(UserName, args[2], out oUser);
			}
			else
			{
				oSecurity.ShowLoginDialog(out UserName);
				oUser = oSecurity.GetUser(UserName);
			}

			if (oUser == null)
			{
				Console.WriteLine("Login failed.");
				return 1;
			}

			foreach (PropertyInfo oProperty in typeof(SecurityPrivileges).GetProperties(BindingFlags.Public | BindingFlags.Static))
				Console.WriteLine(oProperty.Name + ": " + oUser.Authorized((UInt32) oProperty.GetValue(null, null)));

			oSecurity.Logout(UserName);
			return 0;
		}
	}
}
