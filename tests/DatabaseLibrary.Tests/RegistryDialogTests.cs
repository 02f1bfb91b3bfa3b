/*
 * Tests the constructors that take their settings from the current user's registry and, when
 * visible is true, show a ConnectionDialog. WithKey runs each test on an emptied key and points
 * the thread data slot at TestKey while it runs. A constructor with visible set to true blocks in
 * the dialog, so OnDialog arms a timer before the constructor is called. The timer ticks inside
 * the dialog's message loop and then enters values or cancels. The tests need the Windows registry
 * and the local servers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DatabaseLibrary.PostgreSQL;
using Microsoft.Win32;
using Xunit;

namespace DatabaseLibrary.Tests
{
    /// <summary>
    /// DB_Connection(visible, i) and DB_PostgreSQLConnection(visible): registry and login dialog.
    /// DB_Connection is pointed at a test-only key through the thread data slot; the PostgreSQL
    /// key has a fixed path, so its values are saved and put back.
    /// </summary>
    public class RegistryDialogTests
    {
        const string TestKey = @"Software\Valnefen\Fenvito RegistryDialogTests";
        const string DemoKey = @"Software\Valnefen\Fenvito Demo";
        /// <summary>
        /// Holds the last timer OnDialog armed, so WithKey can dispose of a timer that never found
        /// a dialog.
        /// </summary>
        static System.Windows.Forms.Timer pending;

        [Fact]
        public void RegistryValuesOpenMandanten()
        {
            WithKey(TestKey, key =>
            {
                key.SetValue("Interface", "MYSQL_DIRECT");
                key.SetValue("Server", Servers.Host);
                key.SetValue("User", "mandant");
                key.SetValue("Port", (int)Servers.MariaDbPort); // a DWORD
                // With visible false no dialog appears. There is no Database value in the key, yet
                // the session ends up in mandanten.
                using (var db = new DB_Connection(false, 0))
                {
                    Assert.Equal(ConnectionState.Open, db.State);
                    Assert.Equal("mandanten", db.getSingleColumn("SELECT DATABASE()")[0].ToString());
                }
            });
        }

        [Fact]
        public void DialogShowsRegistryConnectsWithEnteredValuesAndStoresThem()
        {
            WithKey(TestKey, key =>
            {
                key.SetValue("Interface", "MYSQL_DIRECT");
                key.SetValue("Server", "altserver");
                key.SetValue("User", "altuser");
                string[] shown = null;
                // The timer must be armed before the constructor, because the constructor does not
                // return until the dialog closes.
                OnDialog(dlg =>
                {
                    shown = new[] { dlg.Server, dlg.Login, dlg.Database };
                    Enter(dlg, Servers.Host, Servers.MariaDbPort, "mandanten", "mandant", "");
                });
                using (var db = new DB_Connection(true, 0))
                {
                    // The dialog showed the registry values, with mandanten in the database field
                    // although the key holds none. The connection then used the values entered in
                    // the dialog.
                    Assert.Equal(new[] { "altserver", "altuser", "mandanten" }, shown);
                    Assert.Equal(ConnectionState.Open, db.State);
                    Assert.Equal(Servers.Host, db.Server);
                    Assert.Equal("mandant", db.User);
                }

                // The second dialog shows the values entered in the first, so accepting stored
                // them in the key. After Cancel, Server stays empty.
                OnDialog(dlg => { shown = new[] { dlg.Server, dlg.Login }; dlg.CancelButton.PerformClick(); });
                var cancelled = new DB_Connection(true, 0);
                Assert.Equal(new[] { Servers.Host, "mandant" }, shown);
                Assert.Equal("", cancelled.Server); // never connected
            });
        }

        [Fact]
        public void CancelWithoutPortValueWritesNothingAndDoesNotConnect()
        {
            WithKey(TestKey, key =>
            {
                key.SetValue("Interface", "MYSQL_DIRECT");
                key.SetValue("Server", "altserver");
                // The server field is changed and then cancelled, and the key still holds
                // altserver afterwards.
                OnDialog(dlg => { dlg.Controls["tbServer"].Text = "neu"; dlg.CancelButton.PerformClick(); });
                var db = new DB_Connection(true, 0);
                Assert.Equal("", db.Server);
                using (var k = Registry.CurrentUser.OpenSubKey(TestKey))
                    Assert.Equal("altserver", k.GetValue("Server"));
            });
        }

        [Fact]
        public void PostgreSQLDialogConnectsAndStoresValuesOfANewInstallation()
        {
            // The PostgreSQL constructor reads the fixed DemoKey. The key starts without a
            // Database value, so the dialog shows an empty database field.
            WithKey(DemoKey, key =>
            {
                key.SetValue("Server", Servers.Host);
                key.SetValue("User", Servers.User);
                string[] shown = null;
                OnDialog(dlg =>
                {
                    shown = new[] { dlg.Server, dlg.Login, dlg.Database };
                    Enter(dlg, Servers.Host, Servers.PostgreSqlPort, Servers.Database, Servers.User, Servers.Password);
                });
                var pg = new DB_PostgreSQLConnection(true);
                Assert.Equal(new[] { Servers.Host, Servers.User, "" }, shown);
                Assert.Equal(ConnectionState.Open, pg.State);
                pg.Close();

                OnDialog(dlg => { shown = new[] { dlg.Server, dlg.Login, dlg.Database }; dlg.CancelButton.PerformClick(); });
                pg = new DB_PostgreSQLConnection(true);
                // The database entered at the first dialog is shown now, so it was stored. After
                // Cancel the connection stays Closed.
                Assert.Equal(new[] { Servers.Host, Servers.User, Servers.Database }, shown);
                Assert.Equal(ConnectionState.Closed, pg.State);
            });
        }

        [Fact]
        public void InterfacesAndTheirDatabaseTypes()
        {
            // The order of GetInterfaces matches the order of the types array checked below.
            Assert.Equal(new[] { "MYSQL_DIRECT", "POSTGRESQL" }, DB_Connection.GetInterfaces);
            var types = new[] { DB_TYPE.MySQL, DB_TYPE.PostgreSQL };
            for (int i = 0; i < types.Length; i++)
                using (var db = Servers.Open(DB_Connection.GetInterfaces[i]))
                    Assert.Equal(types[i], db.getDB_Type);
        }

        [Fact]
        public void MissingInterfaceIsRefused()
        {
            WithKey(TestKey, key =>
            {
                // The key is empty, so there is no Interface value, and the constructor refuses it
                // with the name shown as [unknown].
                var e = Assert.Throws<ArgumentException>(() => new DB_Connection(false, 0));
                Assert.Equal("Das Interface [unknown] wird (noch) nicht unterstützt.", e.Message);
            });
        }

        /// <summary>
        /// Runs the test on an emptied key; the values it held before are put back afterwards.
        /// </summary>
        static void WithKey(string path, Action<RegistryKey> test)
        {
            // A named slot is returned by its name, so this gives the same slot wherever that name
            // is used.
            LocalDataStoreSlot slot = Thread.GetNamedDataSlot("FENVITO Avenue RegPath");
            var saved = new Dictionary<string, object>();
            using (var key = Registry.CurrentUser.OpenSubKey(path))
                if (key != null)
                    foreach (string name in key.GetValueNames()) saved[name] = key.GetValue(name);
            // With false, DeleteSubKeyTree does not throw when the key is missing.
            Registry.CurrentUser.DeleteSubKeyTree(path, false);
            // The slot always points at TestKey, even when the path is DemoKey.
            Thread.SetData(slot, TestKey);
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(path)) test(key);
            }
            finally
            {
                Thread.SetData(slot, null);
                pending?.Dispose(); // a dialog that never opened must not take the next test's
                Registry.CurrentUser.DeleteSubKeyTree(path, false);
                // The old values are written back only if there were any, so a key that did not
                // exist before stays deleted.
                if (saved.Count > 0)
                    using (var key = Registry.CurrentUser.CreateSubKey(path))
                        foreach (var v in saved) key.SetValue(v.Key, v.Value);
            }
        }

        /// <summary>
        /// Acts on the next ConnectionDialog once it is shown; ShowDialog's loop runs the timer.
        /// </summary>
        static void OnDialog(Action<ConnectionDialog> act)
        {
            // A Windows Forms timer ticks on the thread that runs the message loop, which is
            // ShowDialog's loop here, so act runs on the dialog's own thread.
            var timer = pending = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dlg = Application.OpenForms.OfType<ConnectionDialog>().FirstOrDefault(f => f.Visible);
                // Ticks that come before the dialog is visible do nothing, and the search runs
                // again 50 ms later.
                if (dlg == null) return;
                // The timer is disposed before act runs, so no further tick can act on the dialog
                // again while it closes.
                timer.Dispose();
                act(dlg);
            };
            timer.Start();
        }

        static void Enter(ConnectionDialog dlg, string server, uint port, string database, string user, string password)
        {
            // The controls are found in dlg.Controls by their names, and the uint port is assigned
            // to the NumericUpDown's decimal Value.
            dlg.Controls["tbServer"].Text = server;
            ((NumericUpDown)dlg.Controls["nudPort"]).Value = port;
            dlg.Controls["tbDatabase"].Text = database;
            dlg.Controls["tbLogin"].Text = user;
            dlg.Controls["tbPassword"].Text = password;
            dlg.AcceptButton.PerformClick();
        }
    }
}
