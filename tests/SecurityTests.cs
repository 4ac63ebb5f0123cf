/*
 * Runs the library as a host would, through SecurityWrapper and the static Security members,
 * against a SQLite store that the static constructor builds once from the SQL scripts, with a copy
 * of the config pointed at it. Each test instance redirects standard error into a StringWriter so
 * the publisher's lines can be checked. It then resets the config path and resource folder, signs
 * out the known users and subscribes to the logout and delete events; Dispose unsubscribes. Dialog
 * tests rely on DialogDriver, whose timer fills in and clicks the modal login dialog. Tests run
 * one at a time because they share static state.
 */
using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using NorroRix;
using NorroRix.Security;
using ValreNex.Application.SecurityInterfaces;
using Xunit;

// The tests share the library's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorroRix.Security.Tests
{
	/// <summary>
	/// The library's jobs as a host runs them, on a fresh account store built from
	/// src/accounts.sql and example/users.sql, with the example's levels.
	/// </summary>
	public class SecurityTests : IDisposable
	{
		/// <summary>
		/// One folder per run, since the field is static; every test instance uses the same store
		/// and config.
		/// </summary>
		private static string _Folder = Path.Combine(Path.GetTempPath(), "norrorix-tests-" + Guid.NewGuid().ToString("N"));
		private AbstractSecurity _Security = new SecurityWrapper();
		private StringWriter _Log = new StringWriter();		// what the publisher writes to standard error
		private ArrayList _Raised = new ArrayList();		// the users that the logout and delete events carried

		static SecurityTests()
		{
			Directory.CreateDirectory(_Folder);
			string sDatabase = Path.Combine(_Folder, "accounts.db");
			// Both scripts run as one command, and the files are read from the working directory.
			using (SqliteConnection oConn = new SqliteConnection("Data Source=" + sDatabase))
			{
				oConn.Open();
				new SqliteCommand(File.ReadAllText("accounts.sql") + File.ReadAllText("users.sql"), oConn).ExecuteNonQuery();
			}
			// The copy points at the temporary store only if the config text contains exactly
			// "example/accounts.db".
			File.WriteAllText(Path.Combine(_Folder, "security.config"), File.ReadAllText("security.config").Replace("example/accounts.db", sDatabase));
		}

		public SecurityTests()
		{
			// Redirected before the setup logouts so their published lines can be cleared, which
			// leaves each test only its own output.
			Console.SetError(_Log);
			Security.ConfigPath = Path.Combine(_Folder, "security.config");
			// Reset on every instance, because one test sets Security._RM to null and another
			// points the folder at a generated file.
			_Security.ResourceFolder = "";
			// Signed-in users live in static state, so users signed in by an earlier test are
			// signed out here.
			foreach (string sName in new string[] { "admin", "supervisor", "operator" })
				_Security.Logout(sName);
			_Log.GetStringBuilder().Length = 0;
			// Subscribed after the setup logouts, so those logouts don't show up in _Raised.
			Security.UserLogOutEvent += new Security.UserLogOutEventHandler(Raised);
			Security.UserDeletedEvent += new Security.UserDeletedEventHandler(Raised);
		}

		public void Dispose()
		{
			// A new delegate for the same target and method compares equal, so this removes the
			// one added in the constructor; without it, old instances would keep collecting
			// events.
			Security.UserLogOutEvent -= new Security.UserLogOutEventHandler(Raised);
			Security.UserDeletedEvent -= new Security.UserDeletedEventHandler(Raised);
		}

		private void Raised(User UserObj)
		{
			_Raised.Add(UserObj);
		}

		[Fact]
		public void EveryEntryPointNeedsTheResourceFolderFirst()
		{
			int UserID;
			Security._RM = null;

			// With no resource manager, entry points throw ERR_111 before they touch the store.
			PMOApplicationException ex = Assert.Throws<PMOApplicationException>(delegate { _Security.Login("operator", "meter42"); });
			Assert.StartsWith("[ERR_111] ", ex.Message);
			Assert.Throws<PMOApplicationException>(delegate { _Security.ShowLoginDialog(out UserID); });
		}

		[Fact]
		public void AResourceFolderSuppliesItsOwnStrings()
		{
			// The file is named after the base name the folder lookup expects; its logout text
			// replaces the default one.
			using (ResourceWriter oWriter = new ResourceWriter(Path.Combine(_Folder, "norrorix.security.resources")))
				oWriter.AddResource("user.logoutmsg", "Signed out");
			_Security.ResourceFolder = _Folder;

			Assert.True(_Security.Login("operator", "meter42"));
			_Security.Logout("operator");

			// The publisher writes the log name, entry type and message, so the custom text shows
			// up inside this line.
			Assert.Contains("NorroRix Information: Signed out (operator)", _Log.ToString());
		}

		[Fact]
		public void LoginHoldsTheUserWithTheSavedLevel()
		{
			AbstractUser oUser;

			Assert.True(_Security.Login("operator", "meter42", out oUser));
			// Lookup by name returns the very object that login handed back.
			Assert.Same(oUser, _Security.GetUser("operator"));
			Assert.True(oUser.Authorized(SecurityPrivileges.SilenceAlarms));
			Assert.False(oUser.Authorized(SecurityPrivileges.CreateSystem));

			// The static Security calls and the wrapper share the same signed-in state.
			Assert.True(Security.Login("supervisor", "secret"));
			Assert.True(Security.GetUser("supervisor").Authorized(SecurityPrivileges.CreateSystem));
		}

		[Fact]
		public void LoginRefusesAWrongPasswordAndAnUnknownOrEmptyName()
		{
			AbstractUser oUser;

			Assert.False(_Security.Login("operator", "wrong"));
			Assert.False(_Security.Login("nobody", "meter42", out oUser));
			Assert.False(Security.Login("", ""));

			// a signed-in user with a wrong password gets no user back
			Assert.True(_Security.Login("operator", "meter42"));
			// Even for a user who is already signed in, a wrong password fails and the out value
			// is null.
			Assert.False(_Security.Login("operator", "wrong", out oUser));
			Assert.Null(oUser);
		}

		[Fact]
		public void DialogSignsInAfterAWrongPasswordKeptItOpen()
		{
			string UserName;
			// The first step fails and keeps the dialog open; the driver records what the second
			// tick sees before retrying.
			DialogDriver oDriver = new DialogDriver(new string[][] {
				new string[] { "supervisor", "wrong", "btnOK" },
				new string[] { "supervisor", "secret", "btnOK" } });

			_Security.ShowLoginDialog(out UserName);
			oDriver.Stop();

			Assert.Equal("supervisor", UserName);
			Assert.Equal("The user name or password is wrong.", oDriver.MessageSeen);
			// The failed attempt cleared the password box.
			Assert.Equal("", oDriver.PasswordSeen);
			Assert.NotNull(_Security.GetUser("supervisor"));
		}

		[Fact]
		public void DialogHandsBackTheIdOrMinusOneOnCancel()
		{
			int UserID;
			DialogDriver oDriver = new DialogDriver(new string[][] { new string[] { "operator", "meter42", "btnCancel" } });
			Security.ShowLoginDialog(out UserID);
			oDriver.Stop();
			Assert.Equal(-1, UserID);

			oDriver = new DialogDriver(new string[][] { new string[] { "operator", "meter42", "btnOK" } });
			_Security.ShowLoginDialog(out UserID);
			oDriver.Stop();
			// The ID of operator in users.sql, used only after OK; Cancel left -1.
			Assert.Equal(3, UserID);
		}

		[Fact]
		public void GetUserByIdFallsBackToTheStore()
		{
			// Read from the store without signing in, which is why the lookup by name just below
			// stays null.
			AbstractUser oUser = _Security.GetUser(3);

			Assert.Equal("operator", ((User) oUser).UserName);
			Assert.True(oUser.Authorized(SecurityPrivileges.SystemCommTest));
			Assert.Null(_Security.GetUser("operator"));
			Assert.Null(_Security.GetUser(99));

			Assert.True(_Security.Login("operator", "meter42", out oUser));
			// Once operator is signed in, lookup by ID returns the signed-in object rather than a
			// fresh read.
			Assert.Same(oUser, _Security.GetUser(3));
		}

		[Fact]
		public void LevelsTakeTheirNameAndMasksFromTheConfig()
		{
			// The name and masks come from the config for level 1.
			Level oSupervisor = new Level(1);

			Assert.Equal("Supervisor", oSupervisor.Name);
			Assert.Equal(1, oSupervisor.SecurityLevel);
			Assert.True(oSupervisor.HasPrivilege(SecurityPrivileges.DeleteTOUSchedule));
			Assert.True(oSupervisor.HasPrivilege(SecurityPrivileges.EditReport));
			Assert.False(oSupervisor.HasPrivilege(SecurityPrivileges.EditHierarchy));
			Assert.False(SecurityPrivileges.HasPrivilege(SecurityPrivileges.CreateReport, new uint[] { 0, 0x40000E00, 0, 0 }));
			Assert.False(new Level(2).HasPrivilege(SecurityPrivileges.DeleteTOUSchedule));
		}

		[Fact]
		public void LevelZeroPassesEveryCheckAndAnUnknownLevelNone()
		{
			Level oMissing = new Level(7);

			// Level 0 grants even a request with every bit set.
			Assert.True(new Level(0).HasPrivilege(0xFFFFFFFF));
			Assert.Equal("", oMissing.Name);
			Assert.False(oMissing.HasPrivilege(SecurityPrivileges.SystemCommTest));
		}

		[Fact]
		public void HasPrivilegeTestsTheWordOfTheRequestsGroup()
		{
			// The word that gets tested depends on the request's group: SilenceAlarms passes with
			// a word at index 1 but not at index 0.
			Assert.True(SecurityPrivileges.HasPrivilege(SecurityPrivileges.CreateSystem, new uint[] { 0x1, 0, 0, 0 }));
			Assert.True(SecurityPrivileges.HasPrivilege(SecurityPrivileges.SilenceAlarms, new uint[] { 0, 0x40000001, 0, 0 }));
			Assert.False(SecurityPrivileges.HasPrivilege(SecurityPrivileges.SilenceAlarms, new uint[] { 0x40000001, 0, 0, 0 }));
			// a word without its group tag grants nothing
			Assert.False(SecurityPrivileges.HasPrivilege(SecurityPrivileges.SilenceAlarms, new uint[] { 0, 0x1, 0, 0 }));
			Assert.True(SecurityPrivileges.HasPrivilege(0x80000004, new uint[] { 0, 0, 0x80000004, 0 }));
			// Matching bits in index 2 aren't enough for this request, while 0x80000004 passes
			// against the same word.
			Assert.False(SecurityPrivileges.HasPrivilege(0xC0000004, new uint[] { 0, 0, 0xC0000004, 0 }));
		}

		[Fact]
		public void LogoutPublishesRaisesAndDropsTheUser()
		{
			Assert.True(_Security.Login("operator", "meter42"));
			Assert.True(_Security.Logout("operator"));

			Assert.Contains("NorroRix Information: User logged out (operator)", _Log.ToString());
			// Index 0 is this test's logout, because the setup logouts came before subscribing.
			Assert.Equal("operator", ((User) _Raised[0]).UserName);
			Assert.Null(_Security.GetUser("operator"));
		}

		[Fact]
		public void DeleteRaisesAndDropsTheUser()
		{
			AbstractUser oUser;

			Assert.True(_Security.Login("supervisor", "secret", out oUser));
			// Deleting raises UserDeletedEvent with the same object and drops it from the
			// signed-in users.
			oUser.Delete();

			Assert.Same(oUser, _Raised[0]);
			Assert.Null(_Security.GetUser("supervisor"));
		}

		[Fact]
		public void ValidateUserAccountNeedsTheSavedLevelExactly()
		{
			int UserID;
			int Level;

			Assert.True(_Security.ValidateUserAccount("supervisor", "secret", out UserID, out Level));
			Assert.Equal(2, UserID);
			Assert.Equal(1, Level);
			Assert.True(_Security.ValidateUserAccount("supervisor", "secret", 1, out UserID));
			// The level must equal the saved level exactly, so 0 fails where 1 passes.
			Assert.False(_Security.ValidateUserAccount("supervisor", "secret", 0, out UserID));

			Assert.False(_Security.ValidateUserAccount("supervisor", "wrong", out UserID, out Level));
			Assert.Equal(-1, UserID);
			Assert.Equal(-1, Level);
			// Validation doesn't sign anyone in, even after the successful checks above.
			Assert.Null(_Security.GetUser("supervisor"));
		}

		[Fact]
		public void DeFandangoItDecryptsAStoredPassword()
		{
			Assert.Equal("secret", Security.DeFandangoIt(new byte[] { 0xcd, 0x49, 0x18, 0x6e, 0x5a, 0x64, 0xa1, 0xa6 }));
			// Input that isn't a byte blob is rejected with the library's exception.
			Assert.Throws<PMOApplicationException>(delegate { Security.DeFandangoIt("not a blob"); });
		}

		/// <summary>
		/// Drives the open login dialog: each tick of the timer notes the dialog's message and
		/// password box, fills the boxes from the next step and clicks its button. With no step
		/// left it closes the dialog, so a dialog that stays open fails the test instead of
		/// hanging it.
		/// </summary>
		private class DialogDriver
		{
			private string[][] _Steps;
			private int _Step = 0;
			/// <summary>
			/// A Windows Forms timer ticks on the UI thread's message loop, so it fires inside
			/// ShowLoginDialog's modal loop.
			/// </summary>
			private Timer _Timer = new Timer();
			public string MessageSeen = null;
			public string PasswordSeen = null;

			public DialogDriver(string[][] Steps)
			{
				_Steps = Steps;
				_Timer.Interval = 300;
				_Timer.Tick += new EventHandler(Tick);
				_Timer.Start();
			}

			public void Stop()
			{
				// Disposing stops the timer so it can't act on a later test's dialog.
				_Timer.Dispose();
			}

			private void Tick(object sender, EventArgs e)
			{
				if (Application.OpenForms.Count == 0)
					return;
				// This assumes the login dialog is the only open form.
				Form oDialog = Application.OpenForms[0];
				if (_Step == _Steps.Length)
				{
					// Once every step is used, a dialog that is still open is closed, so the test
					// fails instead of hanging.
					oDialog.Close();
					return;
				}
				// Read before refilling, so these values show the outcome of the previous step.
				MessageSeen = oDialog.Controls["lblMessage"].Text;
				PasswordSeen = oDialog.Controls["txtPassword"].Text;
				oDialog.Controls["txtUserName"].Text = _Steps[_Step][0];
				oDialog.Controls["txtPassword"].Text = _Steps[_Step][1];
				((Button) oDialog.Controls[_Steps[_Step][2]]).PerformClick();
				_Step++;
			}
		}
	}
}
