/*
 * Builds a fixed-size login form in code: five label-and-field rows, then OK and Cancel buttons.
 * The server, database, login and password boxes are prefilled from the constructor's arguments,
 * and the port box is not. The caller reads the entered values back through the read-only
 * properties once the dialog has closed.
 */
using System.Drawing;
using System.Windows.Forms;
using DatabaseLibrary.Properties;

namespace DatabaseLibrary
{
	/// <summary>
	/// Anmeldedialog: Server, Port, Datenbank, Benutzer und Kennwort für die Verbindung
	/// </summary>
	public class ConnectionDialog : Form
	{
		TextBox tbServer = new TextBox { Name = "tbServer" };
		/// <summary>
		/// Maximum 65535 keeps the port within the TCP range, so the cast in Port always fits a
		/// uint.
		/// </summary>
		NumericUpDown nudPort = new NumericUpDown { Name = "nudPort", Maximum = 65535 };
		TextBox tbDatabase = new TextBox { Name = "tbDatabase" };
		TextBox tbLogin = new TextBox { Name = "tbLogin" };
		TextBox tbPassword = new TextBox { Name = "tbPassword", PasswordChar = '*' };

		public ConnectionDialog(string server, string login, string password, string database)
		{
			Text = strings.Anmeldung;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(300, 190);

			tbServer.Text = server;
			tbDatabase.Text = database;
			tbLogin.Text = login;
			tbPassword.Text = password;

			Zeile(0, strings.Server, tbServer);
			Zeile(1, strings.Port, nudPort);
			Zeile(2, strings.Datenbank, tbDatabase);
			Zeile(3, strings.Benutzer, tbLogin);
			Zeile(4, strings.Kennwort, tbPassword);
			// As AcceptButton and CancelButton, these buttons react to Enter and Esc. Their
			// DialogResult closes a modal dialog with OK or Cancel.
			AcceptButton = Knopf(strings.OK, DialogResult.OK, 121);
			CancelButton = Knopf(strings.Abbrechen, DialogResult.Cancel, 213);
		}

		/// <summary>
		/// Row n sits 28 pixels below row n-1, and the label is 3 pixels lower than its field. For
		/// n=2 the label goes to y=71 and the field to y=68.
		/// </summary>
		void Zeile(int n, string text, Control feld)
		{
			Controls.Add(new Label { Text = text, Location = new Point(12, 15 + n * 28), AutoSize = true });
			feld.SetBounds(100, 12 + n * 28, 188, 20);
			Controls.Add(feld);
		}

		Button Knopf(string text, DialogResult ergebnis, int x)
		{
			Button b = new Button { Text = text, DialogResult = ergebnis, Location = new Point(x, 155) };
			Controls.Add(b);
			return b;
		}

		public string Server { get { return tbServer.Text; } }
		public uint Port { get { return (uint)nudPort.Value; } }
		public string Database { get { return tbDatabase.Text; } }
		public string Login { get { return tbLogin.Text; } }
		public string Password { get { return tbPassword.Text; } }
	}
}
