using System;

namespace NorroRix.Security
{
	/// <remarks>The User object provides access to a User's account.</remarks>
	public class User : ValreNex.Application.SecurityInterfaces.AbstractUser
	{
		///<summary>A delegate for a Created Event. </summary>
		///<param name="UserObj">The User object that was deleted.</param>
		public delegate void CreatedEventHandler (User UserObj);
		///<summary>A delegate for a Deleted Event. </summary>
		///<param name="UserObj">The User object that was deleted.</param>
		public delegate void DeletedEventHandler (User UserObj);
		///<summary>A delegate for an Edited Event. </summary>
		///<param name="UserObj">The User object that was edited.</param>
		public delegate void EditedEventHandler (User UserObj);
		///<summary>A delegate for a Logout Event. </summary>
		///<param name="UserObj">The User object that logged out.</param>
		public delegate void LogOutEventHandler (User UserObj);

		///<summary>An event raised when a User is deleted. A subscriber implements a callback function for this event. </summary>
		public event DeletedEventHandler DeletedEvent;
		///<summary>An event raised when a User is created. A subscriber implements a callback function for this event. </summary>
		public event CreatedEventHandler CreatedEvent;
		///<summary>An event raised when a User is changed. A subscriber implements a callback function for this event. </summary>
		public event EditedEventHandler EditedEvent;
		///<summary>An event raised when the User has logged out. A subscriber implements a callback function for this event. </summary>
		public event LogOutEventHandler LogOutEvent;

		/// <summary>
		/// -1 marks an account not yet saved, and Save uses it to choose between created and
		/// edited.
		/// </summary>
		private int _UserID = -1;			//this users ID. default is unauthorized account
		private string _UserName = string.Empty;		// the User Name
		private string _Password = string.Empty;		// the password
		private Level _Level = null;

	// Publishing wrapper for OnDeleted
	  protected virtual void OnDeleted() { if (DeletedEvent != null) {DeletedEvent(this);}}
	  protected virtual void OnCreated() {if (CreatedEvent != null) {CreatedEvent(this);}}
	  protected virtual void OnEdited() {if (EditedEvent != null) {EditedEvent(this);}}
	  protected virtual void OnLogOut() {if (LogOutEvent != null) {LogOutEvent(this);}}
	  public User(int UserID, string UserName, string Password, int iLevel)
	  {
		  _UserID = UserID;
		  _UserName = UserName;
		  _Password = Password;
		  // Each user gets its own Level, built once from the stored level number. The masks are
		  // fixed for the life of this object.
		  _Level = new Level(iLevel);
	  }

	  ///<summary>The ID of the user's account. </summary>
	  public int UserID
	  {
		  get { return _UserID; }
	  }

	  ///<summary>The name of the user's account. </summary>
	  public string UserName
	  {
		  get { return _UserName; }
	  }

	  ///<summary>Determines if the User is authorized for a given Privilege. </summary>
	  ///<param name="RequestedPrivilege">The Privilege requested.</param>
	  ///<returns>True if authorized, else false.</returns>
		///<remarks>This method is similar to the Windows Vista testing method to determine if the process has permissions for a given object. This method allows subsequent business rules to determine what is appropriate for a request of a given priviledge.</remarks>
		override public bool Authorized(UInt32 RequestedPrivilege)
		{
			return _Level.HasPrivilege(RequestedPrivilege);
		}

		///<summary>Logout-public access to this User. </summary>
		override public bool Logout()
		{
		  // Requires Security._RM to be set, otherwise reading it throws before anything is
		  // logged.
		  PMOApplicationException ex = new PMOApplicationException(Security._RM.GetString("user.logoutmsg") + " " + "("+_UserName+")", System.Diagnostics.EventLogEntryType.Information);
		  PMOExceptionPublisher pep = new PMOExceptionPublisher("NorroRix", "NorroRix");
		  // The sign-out is written to the event log as Information, before subscribers hear of
		  // it.
		  pep.Publish(ex, null, null);
		  // Security's handler removes the token on this event, so the user is gone from the
		  // signed-in table only after logging succeeds. An exception while publishing leaves the
		  // user signed in.
		  OnLogOut();
		  return true;
		}

		// fires the created or edited event
		private void Save ()
		{
			// Fires CreatedEvent for an unsaved account (ID -1) and EditedEvent for any other.
			if (_UserID == -1)					// if it's a new one
			{
				OnCreated();					// fire the event
			}
			else
			{
				OnEdited();						// here it's been edited
			}
		}
		///<summary>Marks a User as 'Deleted'. </summary>
		///<returns>None.</returns>
		override public void Delete()												// delete a User via ID
		{
		  // Only raises the event. Security's handler then drops the token and republishes it as
		  // UserDeletedEvent.
		  OnDeleted();										// fire the event
		}
	}
}
