using System;
using Mono.Data.Sqlite;
using ValreNex.FunctionalServices.Configuration;

namespace NorroRix.Security
{
	///<summary>The account store: the Users table of the SQLite file that the config's ConnectionString names. </summary>
	public partial class Security
	{
		///<summary>Determines if the User/Password combination is valid. </summary>
		///<param name="UserName">The name for the User.</param>
		///<param name="Password">The password associated with the User.</param>
		///<param name="UserID">The ID for the User, or -1.</param>
		///<param name="Level">The saved security level of the User, or -1.</param>
		///<returns>True if valid account, else false.</returns>
		public static bool ValidateUserAccount(string UserName, string Password, out int UserID, out int Level)
		{
			if (_RM == null)
				throw new PMOApplicationException("[ERR_111] "+"The resource folder location has not or can not be initialized.", System.Diagnostics.EventLogEntryType.Error);

			UserID = -1;
			Level = -1;

			using (SqliteConnection oConn = OpenAccounts())
			{
				SqliteCommand oCmd = new SqliteCommand("SELECT UserID, Password, Level FROM Users WHERE UserName = @UserName", oConn);
				oCmd.Parameters.AddWithValue("@UserName", UserName);
				using (SqliteDataReader oReader = oCmd.ExecuteReader())
				{
					if (!oReader.Read() || DeFandangoIt(oReader["Password"]) != Password)
						return false;

					UserID = Convert.ToInt32(oReader["UserID"]);
					Level = Convert.ToInt32(oReader["Level"]);
				}
			}
			return true;
		}

		// reads the account with this ID from the store; null if there is none
		private static void GetUser(int UserID, out User UserAccount)
		{
			UserAccount = null;

			using (SqliteConnection oConn = OpenAccounts())
			{
				SqliteCommand oCmd = new SqliteCommand("SELECT UserName, Password, Level FROM Users WHERE UserID = @UserID", oConn);
				oCmd.Parameters.AddWithValue("@UserID", UserID);
				using (SqliteDataReader oReader = oCmd.ExecuteReader())
				{
					if (oReader.Read())
						UserAccount = new User(UserID, (string) oReader["UserName"], DeFandangoIt(oReader["Password"]), Convert.ToInt32(oReader["Level"]));
				}
			}
		}

		// opens the store that the config's ConnectionString names
		private static SqliteConnection OpenAccounts()
		{
			SqliteConnection oConn = new SqliteConnection(new ConfigFile(_ConfigPath).GetValue("ConnectionString"));
			oConn.Open();
			return oConn;
		}
	}
}
