using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorroRix.Security
{
	/// <summary>
	/// The login dialog that Security.ShowLoginDialog opens. OK signs the user in through
	/// Security.Login; a failure keeps the dialog open with a message. Every text comes from
	/// Security._RM.
	/// </summary>
	internal class frmLogin : Form
	{
		private Label lblUserName = new Label();
		private Label lblPassword = new Label();
		private Label lblMessage = new Label();
		private TextBox txtUserName = new TextBox();
		private TextBox txtPassword = new TextBox();
		private Button btnOK = new Button();
		private Button btnCancel = new Button();
		private string _UserName = string.Empty;	// "" until a user signs in
		private int _UserID = -1;					// -1 until a user signs in

		public frmLogin()
		{
			InitializeComponent();
		}

		///<summary>The name of the user who signed in, or "" if none did. </summary>
		public string UserName
		{
			get { return _UserName; }
		}

		///<summary>The ID of the user who signed in, or -1 if none did. </summary>
		public int UserID
		{
			get { return _UserID; }
		}

		private void InitializeComponent()
		{
			lblUserName.Name = "lblUserName";
			lblUserName.Text = Security._RM.GetString("login.username");
			lblUserName.SetBounds(12, 15, 95, 20);
			txtUserName.Name = "txtUserName";
			txtUserName.SetBounds(110, 12, 175, 20);
			lblPassword.Name = "lblPassword";
			lblPassword.Text = Security._RM.GetString("login.password");
			lblPassword.SetBounds(12, 45, 95, 20);
			txtPassword.Name = "txtPassword";
			txtPassword.PasswordChar = '*';
			txtPassword.SetBounds(110, 42, 175, 20);
			lblMessage.Name = "lblMessage";
			lblMessage.ForeColor = Color.Red;
			lblMessage.SetBounds(12, 75, 273, 20);
			btnOK.Name = "btnOK";
			btnOK.Text = Security._RM.GetString("login.ok");
			btnOK.SetBounds(129, 105, 75, 25);
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel.Name = "btnCancel";
			btnCancel.Text = Security._RM.GetString("login.cancel");
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(210, 105, 75, 25);

			Text = Security._RM.GetString("login.title");
			ClientSize = new Size(297, 142);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { lblUserName, txtUserName, lblPassword, txtPassword, lblMessage, btnOK, btnCancel });
		}

		// signs the user in and closes, or shows the failure and stays open
		private void btnOK_Click(object sender, EventArgs e)
		{
			User oUser = null;

			if (Security.Login(txtUserName.Text, txtPassword.Text, out oUser))
			{
				_UserName = oUser.UserName;
				_UserID = oUser.UserID;
				DialogResult = DialogResult.OK;
			}
			else
			{
				lblMessage.Text = Security._RM.GetString("login.failed");
				txtPassword.Text = string.Empty;
			}
		}
	}
}
