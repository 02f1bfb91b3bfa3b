/*
 * Runs the MYSQL_ODBC interface against the local MariaDB server. xUnit builds a new OdbcTests
 * instance for each test, so every test gets its own connection and a freshly created odbc_person
 * table. Dispose drops that table and odbc_bild, which only the blob test creates, and then
 * disposes the connection. The tests cover server info, killing a session, binding values by
 * position, reading values back by column name, text that does not depend on culture, nested
 * transactions, the single-row and single-column rules, blobs, duplicate keys and the command
 * queue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DatabaseLibrary.Base;
using Xunit;

namespace DatabaseLibrary.Tests
{
    /// <summary>
    /// MYSQL_ODBC against the local MariaDB, through DB_Connection as callers use it.
    /// </summary>
    public class OdbcTests : IDisposable
    {
        /// <summary>
        /// Opened when the instance is built, before the constructor body runs, so the constructor
        /// can already send statements on it.
        /// </summary>
        readonly DB_Connection db = Servers.Open("MYSQL_ODBC");

        public OdbcTests()
        {
            // The drop comes first so that a table left over from an interrupted run cannot make
            // CREATE fail. The tests rely on the new table's AUTO_INCREMENT starting at 1 and on
            // the UNIQUE constraint on name.
            db.nonquery("DROP TABLE IF EXISTS odbc_person");
            db.nonquery("CREATE TABLE odbc_person (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(60) NOT NULL UNIQUE," +
                        " note TEXT NULL, born DATETIME NULL, amount DECIMAL(12,3) NULL)");
        }

        public void Dispose()
        {
            db.nonquery("DROP TABLE IF EXISTS odbc_person");
            // IF EXISTS lets this run even for tests that never created odbc_bild.
            db.nonquery("DROP TABLE IF EXISTS odbc_bild");
            db.Dispose();
        }

        /// <summary>
        /// A leap day with nonzero seconds shows whether the date and the seconds survive the round
        /// trip. Born.Date is used elsewhere to check a value at midnight.
        /// </summary>
        static readonly DateTime Born = new DateTime(2024, 2, 29, 13, 14, 15);

        [Fact]
        public void Connect_ServerInfo_ConnectionID()
        {
            // ServerInfo must equal the VERSION() text, and ConnectionID must equal
            // CONNECTION_ID() of the same session.
            Assert.Equal(db.getSingleRow("SELECT VERSION()")[0], db.ServerInfo);
            Assert.Contains("MariaDB", db.ServerInfo);
            Assert.Equal(SERVER_TYPE.MARIA_DB, db.ServerType);
            Assert.Equal(db.getSingleColumn_Int32("SELECT CONNECTION_ID()")[0], db.ConnectionID);
        }

        [Fact]
        public void KillConnection_EndsTheOther_UnknownIdIsAnError()
        {
            // The session to kill is a second one, so db stays usable for the rest of the test.
            using (DB_Connection other = Servers.Open("MYSQL_ODBC"))
            {
                Assert.True(other.Ping());
                db.KillConnection(other.ConnectionID);
                // Once the other session has been killed, Ping reports false instead of throwing.
                Assert.False(other.Ping());
            }
            // No session has int.MaxValue as its id, so the server answers with error 1094, which
            // shows up in the message of the thrown exception. The Ping afterwards shows that a
            // failed kill leaves db usable.
            var e = Assert.Throws<FenvitoIllegalOperationException>(() => db.KillConnection(int.MaxValue));
            Assert.Contains("Error=1094", e.Message);
            Assert.True(db.Ping());
        }

        [Fact]
        public void Insert_WithParameters_AndUpdateValues()
        {
            // Each ? takes the next parameter in order, and a null value is bound as SQL NULL. The
            // apostrophe and the umlauts show the values are not pasted into the SQL text. The
            // result 1 is the affected row count.
            Assert.Equal(1, db.nonquery("INSERT INTO odbc_person (name, note, born) VALUES (?, ?, ?)",
                new Parameter("name", "Jürgen's Größe"), new Parameter("note", null), new Parameter("born", Born)));
            // The value holds a ? and double quotes, so binding must not treat that ? as a
            // placeholder. The id is 2 because this is the second insert into a table created new
            // in the constructor.
            int id = db.InsertValues_ID("odbc_person", new Parameter("name", "Straße \"Ä\" ?"), new Parameter("amount", 1.5m));
            Assert.Equal(2, id);
            // The null entry is left out of the SET list and of the bound values alike.
            Assert.Equal(1, db.UpdateValues("odbc_person", "id = " + id, new Parameter("note", "Öl"), null, new Parameter("born", Born.Date)));

            // getSingleRow_Raw returns typed values: DateTime for born, decimal for amount and
            // null for NULL columns.
            Assert.Equal(new object[] { "Jürgen's Größe", null, Born, null },
                db.getSingleRow_Raw("SELECT name, note, born, amount FROM odbc_person WHERE id = 1").Cast<object>());
            Assert.Equal(new object[] { "Straße \"Ä\" ?", "Öl", Born.Date, 1.5m },
                db.getSingleRow_Raw("SELECT name, note, born, amount FROM odbc_person WHERE id = ?", new Parameter("id", id)).Cast<object>());
        }

        [Fact]
        public void ReadBack_ByName()
        {
            db.InsertValues("odbc_person", new Parameter("name", "Müller"), new Parameter("born", Born), new Parameter("amount", 1234.567m));
            db.InsertValues("odbc_person", new Parameter("name", "Weiß"), new Parameter("note", "ä'ö"));

            // With ORDER BY id the rows come in insert order, so Müller is read first and Weiß
            // second.
            using (DataReaderEx r = db.getResultReaderEx("SELECT * FROM odbc_person ORDER BY id"))
            {
                Assert.True(r.Read());
                Assert.Equal("Müller", r.GetString("name"));
                Assert.True(r.IsDBNull("note"));
                Assert.Equal(Born, r.GetDateTime("born"));
                Assert.Equal(1234.567m, r.GetDecimal("amount"));
                Assert.True(r.Read());
                Assert.Equal("ä'ö", r.GetString("note"));
                Assert.False(r.Read());
            }

            // getSingleRow gives the server's text whatever the culture, as MYSQL_DIRECT does.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as decimal separator and a different date order, so values
            // formatted through the culture would not match the expected strings. The finally
            // block puts the old culture back for later code on this thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(new[] { "Müller", null, "2024-02-29 13:14:15", "1234.567" },
                    db.getSingleRow("SELECT name, note, born, amount FROM odbc_person WHERE name = ?", new Parameter("name", "Müller")).Cast<string>());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(new[] { 2 }, db.getSingleColumn_Int32("SELECT id FROM odbc_person WHERE note = ?", new Parameter("note", "ä'ö")));
        }

        [Fact]
        public void Transaction_NestedCommitAndRollback()
        {
            // Two Begin calls raise the level to 2. The inner Commit only lowers the level, and
            // the outer Commit stores "a". The later Rollback at level 1 discards "b", so only "a"
            // remains.
            db.BeginTransaction();
            db.BeginTransaction();
            db.InsertValues("odbc_person", new Parameter("name", "a"));
            // Ping is called here while two transaction levels are open.
            Assert.True(db.Ping());
            db.Commit();
            db.Commit();
            db.BeginTransaction();
            db.InsertValues("odbc_person", new Parameter("name", "b"));
            db.Rollback();
            Assert.Equal(0, db.TransactionLevel);
            Assert.Equal(new[] { "a" }, db.getSingleColumn("SELECT name FROM odbc_person").Cast<string>());
        }

        [Fact]
        public void SingleRowAndColumn_Rules()
        {
            db.InsertValues("odbc_person", new Parameter("name", "a"));
            db.InsertValues("odbc_person", new Parameter("name", "b"));

            // When no row matches, both getSingleRow and getSingleRow_Raw return null. More than
            // one row throws a plain Exception with the library's message.
            Assert.Null(db.getSingleRow("SELECT name FROM odbc_person WHERE id = -1"));
            Assert.Null(db.getSingleRow_Raw("SELECT name FROM odbc_person WHERE id = -1"));
            Assert.Equal("Es wurde mehr als ein Datensatz zurückgeliefert.",
                Assert.Throws<Exception>(() => db.getSingleRow("SELECT name FROM odbc_person")).Message);
            // Asking for a single column of a two-column query is refused with ArgumentException,
            // both as text and as Int32.
            Assert.Throws<ArgumentException>(() => db.getSingleColumn("SELECT id, name FROM odbc_person"));
            Assert.Throws<ArgumentException>(() => db.getSingleColumn_Int32("SELECT id, name FROM odbc_person"));
            Assert.Empty(db.getSingleColumn_Int32("SELECT id FROM odbc_person WHERE id = -1"));
        }

        [Fact]
        public void WriteBlob_ReadBlob()
        {
            db.nonquery("CREATE TABLE odbc_bild (id INT PRIMARY KEY, bild LONGBLOB NULL)");
            // 1 MiB of random bytes from the fixed seed 7, so every run writes the same data.
            // Bytes 0 to 2 are set to zero, an apostrophe and a backslash.
            byte[] data = new byte[1 << 20];
            new Random(7).NextBytes(data);
            data[0] = 0; data[1] = (byte)'\''; data[2] = (byte)'\\';

            // The row with id 5 does not exist beforehand, yet ReadBlob then returns the data, so
            // WriteBlob creates the row.
            db.WriteBlob("odbc_bild", "bild", "id", 5, data);
            Assert.Equal(data, db.ReadBlob("odbc_bild", "bild", "id", 5));

            // Writing again replaces the data, null removes it; no row reads as null.
            db.WriteBlob("odbc_bild", "bild", "id", 5, new byte[] { 1, 2 });
            Assert.Equal(new byte[] { 1, 2 }, db.ReadBlob("odbc_bild", "bild", "id", 5));
            db.WriteBlob("odbc_bild", "bild", "id", 5, null);
            Assert.Null(db.ReadBlob("odbc_bild", "bild", "id", 5));
        }

        [Fact]
        public void DuplicateKey_IsFenvitoDuplicateEntryException()
        {
            Parameter name = new Parameter("name", "Jürgen");
            db.InsertValues("odbc_person", name);
            // The second insert of the same name breaks the UNIQUE constraint on name, and the
            // library raises its duplicate-entry exception for it.
            Assert.Throws<FenvitoDuplicateEntryException>(() => db.InsertValues("odbc_person", name));
            // The failed statement released the parameter, so the caller can pass it again.
            Assert.Equal(new[] { 1 }, db.getSingleColumn_Int32("SELECT id FROM odbc_person WHERE name = ?", name));
        }

        [Fact]
        public void CmdQueue_KeepsTheLast16()
        {
            // Until the queue is enabled, GetCommandStrings returns null rather than an empty
            // list.
            Assert.Null(db.GetCommandStrings());
            db.EnableCmdQueue(true);
            db.getScalar("SELECT 1");
            for (int i = 2; i <= 17; i++)
                db.getScalar("SELECT ?", new Parameter("i", i));
            // Seventeen statements run and only the last 16 are kept, so "SELECT 1" is dropped.
            // The stored text keeps the ? placeholders, not the bound values.
            Assert.Equal(Enumerable.Repeat("SELECT ?", 16), db.GetCommandStrings());
        }
    }
}
