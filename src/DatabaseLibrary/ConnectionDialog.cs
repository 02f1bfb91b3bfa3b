// PLACEHOLDER: replaced by the registry and login dialog work.
using System.Windows.Forms;
namespace DatabaseLibrary
{
    public class ConnectionDialog : Form
    {
        public ConnectionDialog(string server, string login, string password, string database) { throw new System.NotImplementedException(); }
        public string Server { get; set; }
        public uint Port { get; set; }
        public string Database { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
    }
}
