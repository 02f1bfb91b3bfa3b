/*
 * Runs DB_Connection against a local MariaDB through the MYSQL_DIRECT server entry. The tests
 * cover connection info, parameterised writes and reads, blobs, nested transactions and
 * savepoints, error mapping, reconnect and kill, table locks and the command queue. Each test gets
 * its own connection and freshly created my_person and my_kind tables from the constructor.
 * Dispose closes that connection and drops the tables over a second one, so the drop does not
 * depend on the state the test left behind. Count also reads over a separate connection, so it
 * sees only committed rows; the transaction tests use this to tell committed work from pending
 * work.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using DatabaseLibrary.Base;
using Xunit;

namespace DatabaseLibrary.Tests
{
    /// <summary>
    /// DB_Connection over MYSQL_DIRECT (libmariadb) against the local MariaDB.
    /// </summary>
    public class MySqlTests : IDisposable
    {
        /// <summary>
        /// Umlauts, both quote kinds, ½ and € exercise escaping and the character set round trip.
        /// </summary>
        const string Umlaute = "Müller's \"Größe\" ½ €";
        readonly DB_Connection db;

        public MySqlTests()
        {
            db = Servers.Open("MYSQL_DIRECT");
            // Both tables are dropped in one statement because my_kind holds a foreign key to
            // my_person.
            db.nonquery("DROP TABLE IF EXISTS my_kind, my_person");
            // The columns serve particular tests: name is UNIQUE for the duplicate-entry test,
            // bild is a LONGBLOB for the blob test, and menge is UNSIGNED for values above the
            // signed int range.
            db.nonquery("CREATE TABLE my_person (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(60) NOT NULL UNIQUE,"
                + " betrag DECIMAL(10,2), datum DATETIME NULL, notiz VARCHAR(60) NULL, bild LONGBLOB NULL, menge INT UNSIGNED NULL) ENGINE=InnoDB");
            db.nonquery("CREATE TABLE my_kind (id INT PRIMARY KEY, person_id INT NOT NULL,"
                + " FOREIGN KEY (person_id) REFERENCES my_person(id)) ENGINE=InnoDB");
        }

        public void Dispose()
        {
            db.Close();
            using (var c = Servers.Open("MYSQL_DIRECT"))
                c.nonquery("DROP TABLE IF EXISTS my_kind, my_person");
        }

        /// <summary>
        /// Returns the auto-increment id of the new row.
        /// </summary>
        int Insert(DB_Connection c, string name, decimal betrag = 0)
        {
            return c.InsertValues_ID("my_person", new Parameter("name", name), new Parameter("betrag", betrag));
        }

        int Count()
        {
            using (var c = Servers.Open("MYSQL_DIRECT"))
                return Convert.ToInt32(c.getScalar("SELECT COUNT(*) FROM my_person"));
        }

        [Fact]
        public void Connect_ServerInfo_ChangeDatabase()
        {
            Assert.Contains("MariaDB", db.ServerInfo);
            Assert.Equal(SERVER_TYPE.MARIA_DB, db.ServerType);
            Assert.Equal(DbTools.StripVersion(db.gettext("SELECT VERSION()")), db.ServerVers);
            Assert.True(db.ServerVers >= 10110000);
            // MaxPacketSize is read from the server's max_allowed_packet setting.
            Assert.Equal(Convert.ToInt32(db.getScalar("SELECT @@max_allowed_packet")), db.MaxPacketSize);
            Assert.Equal(db.ConnectionID, Convert.ToInt32(db.getScalar("SELECT CONNECTION_ID()")));

            db.ChangeDatabase("fenvito_test2");
            Assert.Equal("fenvito_test2", db.gettext("SELECT DATABASE()"));
        }

        [Fact]
        public void Write_WithParameters()
        {
            var datum = new DateTime(2024, 3, 5, 10, 11, 12);
            int id = db.InsertValues_ID("my_person", new Parameter("name", Umlaute), new Parameter("betrag", 12.5m),
                new Parameter("datum", datum), new Parameter("notiz", null));
            // The raw row keeps the CLR types: decimal, DateTime, and null for SQL NULL.
            IList row = db.getSingleRow_Raw("SELECT name, betrag, datum, notiz FROM my_person WHERE id=?", new Parameter("id", id));
            Assert.Equal(new object[] { Umlaute, 12.50m, datum, null }, row.Cast<object>().ToArray());

            // The ? in the literal stays; the null Parameter, as UpdateValues leaves it, is skipped.
            Assert.Equal(1, db.UpdateValues("my_person", "id=" + id, new Parameter("notiz", "a?"), null, new Parameter("betrag", 7)));
            // Only the two ? outside the string literal are bound, so notiz goes from "a?" to
            // "a??b".
            Assert.Equal(1, db.nonquery("UPDATE my_person SET notiz=CONCAT(notiz, '?', ?) WHERE name=?", new Parameter("x", "b"), new Parameter("name", Umlaute)));
            Assert.Equal("a??b", db.gettext("SELECT notiz FROM my_person WHERE id=?", new Parameter("id", id)));

            // As the check below shows, the copy keeps betrag 7 from the source row even though a
            // betrag Parameter with a null value is passed. Its id is the next auto-increment
            // value.
            int copy = db.InsertSelect_ID("my_person", "my_person", "id=" + id, new Parameter("name", "Kopie"), new Parameter("betrag", null, System.Data.Odbc.OdbcType.Decimal));
            Assert.Equal(id + 1, copy);
            Assert.Equal(7m, db.getScalar("SELECT betrag FROM my_person WHERE id=?", new Parameter("id", copy)));

            // The call adds 3.5 to the stored 7 and returns the new value, 10.5.
            Assert.Equal(10.5m, db.Select_Update_mit_Differenzwert("betrag", "my_person", "id=" + id, 3.5m));
            // NextAvailableID gives one past the highest id.
            Assert.Equal(copy + 1, db.NextAvailableID("my_person", "id"));

            // Both rows match betrag>0, and DeleteRow throws. The count over a second connection
            // then finds no rows.
            Assert.Throws<Exception>(() => db.DeleteRow("my_person", "betrag>0"));
            Assert.Equal(0, Count());
            Insert(db, "x");
            db.DeleteRow("my_person", "name='x'");
            Insert(db, "y"); Insert(db, "z");
            // DeleteMultipleRows returns the number of rows it deleted.
            Assert.Equal(2, db.DeleteMultipleRows("my_person", "name IN ('y','z')"));
        }

        [Fact]
        public void Read_Back()
        {
            int id = db.InsertValues_ID("my_person", new Parameter("name", Umlaute), new Parameter("betrag", 1.25m), new Parameter("datum", new DateTime(2024, 3, 5)));
            Insert(db, "Zweiter", 2);
            const string sql = "SELECT id, name, betrag, datum, notiz FROM my_person ORDER BY id";

            // The same checks run against a cached and an uncached reader.
            foreach (bool cache in new[] { true, false })
                using (DataReaderEx r = db.getResultReaderEx(sql, cache))
                {
                    Assert.True(r.Read());
                    Assert.Equal(id, r.GetInt32("id"));
                    // Looking up a column by name ignores case.
                    Assert.Equal(Umlaute, r.GetString("NAME"));
                    Assert.Equal(1.25m, r.GetDecimal("betrag"));
                    Assert.Equal(new DateTime(2024, 3, 5), r.GetDateTime("datum"));
                    Assert.True(r.IsDBNull("notiz"));
                    Assert.Equal("", r.GetNullsafeString("notiz"));
                    // The null-safe getters map NULL to "" and 0.
                    Assert.Equal(0, r.GetNullsafeInt("notiz"));
                    Assert.True(r.Read());
                    Assert.False(r.Read());
                    Assert.Equal("notiz", r.GetName(4));
                }

            // getSingleRow returns the values as strings, keeps NULL as null, and returns null
            // when there is no row.
            Assert.Equal(new[] { Umlaute, null }, db.getSingleRow("SELECT name, notiz FROM my_person WHERE id=?", new Parameter("id", id)).Cast<string>());
            Assert.Null(db.getSingleRow("SELECT name FROM my_person WHERE id=0"));
            Assert.Equal(new[] { Umlaute, "Zweiter" }, db.getSingleColumn("SELECT name FROM my_person ORDER BY id").Cast<string>());
            Assert.Equal(new object[] { 1.25m, 2m }, db.getSingleColumn_Raw("SELECT betrag FROM my_person ORDER BY id").Cast<object>());
            Assert.Equal(new[] { id, id + 1 }, db.getSingleColumn_Int32("SELECT id FROM my_person ORDER BY id"));
            // COUNT(*) comes back as a long.
            Assert.Equal(2L, db.getScalar("SELECT COUNT(*) FROM my_person"));
            Assert.Throws<ArgumentException>(() => db.gettext("SELECT id, name FROM my_person"));

            // One row and one column at most, as on the other backends.
            Assert.Throws<Exception>(() => db.getSingleRow("SELECT id, name FROM my_person ORDER BY id"));
            Assert.Throws<Exception>(() => db.getSingleRow_Raw("SELECT id FROM my_person"));
            Assert.Throws<ArgumentException>(() => db.getSingleColumn("SELECT id, name FROM my_person"));
            Assert.Throws<ArgumentException>(() => db.getSingleColumn_Raw("SELECT id, name FROM my_person"));

            // UNSIGNED numbers above the signed range.
            db.nonquery("UPDATE my_person SET menge=? WHERE id=?", new Parameter("menge", 3000000000u), new Parameter("id", id));
            // An UNSIGNED INT above the int range comes back as long, and an unsigned BIGINT as
            // ulong. A plain literal -1 stays an int.
            Assert.Equal(3000000000L, db.getScalar("SELECT menge FROM my_person WHERE id=?", new Parameter("id", id)));
            Assert.Equal(new object[] { 3000000000L, -1 }, db.getSingleRow_Raw("SELECT menge, -1 FROM my_person WHERE id=?", new Parameter("id", id)));
            Assert.Equal(ulong.MaxValue, db.getScalar("SELECT CAST(-1 AS UNSIGNED)"));

            // getmore returns one list per row, with NULL as null.
            IList more = db.getmore(sql);
            Assert.Equal(2, more.Count);
            Assert.Null(((IList)more[0])[4]);
            Assert.Equal("Zweiter", ((IList)more[1])[1]);
        }

        [Fact]
        public void Blob_InPieces_And_Escape()
        {
            // The i * 7 sequence is truncated to a byte, so the 10000 bytes repeat a varied
            // pattern.
            byte[] data = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray();
            int id = Insert(db, "Bild");
            db.MaxPacketSize = 4096;
            db.EnableCmdQueue(true);
            db.WriteBlob("my_person", "bild", "id", id, data);
            // (4096 - 1024) / 2 = 1536 bytes per statement: 7 statements for 10000 bytes.
            Assert.Equal(7, db.GetCommandStrings().Count(s => s.StartsWith("UPDATE my_person SET bild=")));
            Assert.Equal(data, db.ReadBlob("my_person", "bild", "id", id));
            // ReadBlob gives null both for a missing row and for a blob written as null.
            Assert.Null(db.ReadBlob("my_person", "bild", "id", 0));
            db.WriteBlob("my_person", "bild", "id", id, null);
            Assert.Null(db.ReadBlob("my_person", "bild", "id", id));

            byte[] all = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            // Escape turns NUL, the single quote, the double quote and the backslash into
            // backslash sequences and leaves other bytes, such as 'A', as they are. All 256 byte
            // values survive a round trip through a literal.
            Assert.Equal("\\0\\'\\\"A\\\\", db.Escape(new byte[] { 0, 39, 34, 65, 92 }));
            db.nonquery("UPDATE my_person SET bild='" + db.Escape(all) + "' WHERE id=" + id);
            Assert.Equal(all, db.ReadBlob("my_person", "bild", "id", id));
        }

        [Fact]
        public void Transaction_Nested_Commit_Rollback_Counter()
        {
            // Each BeginTransaction raises TransactionLevel by one. Only the outermost Commit
            // writes, which is why Count over another connection reads 0 after the first Commit
            // and 1 after the second.
            db.BeginTransaction();
            Assert.NotNull(db.CurrentTransaction);
            int number = db.TransactionNumber;
            db.BeginTransaction();
            Assert.Equal(2, db.TransactionLevel);
            Insert(db, "a");
            db.nonquery("UPDATE my_person SET betrag=1");
            db.getScalar("SELECT COUNT(*) FROM my_person");
            Assert.Equal(2, db.Get_TDCC_Counter());
            db.Commit();
            Assert.Equal(0, Count());
            db.Commit();
            Assert.Equal(1, Count());

            db.BeginTransaction(IsolationLevel.ReadCommitted);
            // Each new outermost transaction gets a new TransactionNumber, and the counter starts
            // again at 0.
            Assert.NotEqual(number, db.TransactionNumber);
            Assert.Equal(0, db.Get_TDCC_Counter());
            Insert(db, "b");
            // Read committed: another connection's commit is seen inside the transaction.
            Assert.Equal(2L, db.getScalar("SELECT COUNT(*) FROM my_person"));
            using (var other = Servers.Open("MYSQL_DIRECT"))
                Insert(other, "c");
            Assert.Equal(3L, db.getScalar("SELECT COUNT(*) FROM my_person"));
            // The rollback undoes "b", while "c", committed on another connection, stays; together
            // with "a" that leaves 2 rows.
            db.Rollback();
            Assert.Equal(0, db.TransactionLevel);
            Assert.Equal(2, Count());

            // Disposed without Commit or Rollback, the transaction ends on the server too.
            db.BeginTransaction();
            Insert(db, "d");
            db.CurrentTransaction.Dispose();
            Assert.Equal("0", db.gettext("SELECT @@in_transaction"));
            Assert.Equal(2, Count());
        }

        [Fact]
        public void SetIsolationLevel_ReadCommitted_SeesOtherCommits()
        {
            // SetIsolationLevel returns the level that was in force before, RepeatableRead here.
            Assert.Equal(IsolationLevel.RepeatableRead, db.SetIsolationLevel(IsolationLevel.ReadCommitted));
            db.BeginTransaction();
            // Inside the transaction, the count first sees 0 rows and then 1 after the other
            // connection commits.
            Assert.Equal(0L, db.getScalar("SELECT COUNT(*) FROM my_person"));
            using (var other = Servers.Open("MYSQL_DIRECT"))
                Insert(other, "c");
            Assert.Equal(1L, db.getScalar("SELECT COUNT(*) FROM my_person"));
            db.Commit();
        }

        [Fact]
        public void Savepoints()
        {
            db.BeginTransaction();
            Insert(db, "1");
            Savepoint sp1 = db.SetSavepoint();
            Insert(db, "2");
            Savepoint sp2 = db.SetSavepoint();
            Insert(db, "3");
            // RollbackToSavepoint returns 1 here and 0 further down for savepoints no longer on
            // the stack.
            Assert.Equal(1, db.RollbackToSavepoint(sp2));
            // Releasing sp1 also releases sp2, which was set above it, so releasing sp2 afterwards
            // returns false. Rows "1" and "2" remain and "3" is gone.
            Assert.True(db.ReleaseSavepoint(sp1));
            Assert.False(db.ReleaseSavepoint(sp2));
            Assert.Equal(2L, db.getScalar("SELECT COUNT(*) FROM my_person"));

            // Setting sp1 again puts it on top: sp2, sp3, sp1. Releasing sp3 releases sp1 with it,
            // and sp2 stays to roll back to.
            sp1 = db.SetSavepoint();
            sp2 = db.SetSavepoint();
            Insert(db, "4");
            Savepoint sp3 = db.SetSavepoint();
            db.SetSavepoint(sp1);
            Insert(db, "5");
            Assert.True(db.ReleaseSavepoint(sp3));
            Assert.Equal(1, db.RollbackToSavepoint(sp2));
            Assert.Equal(0, db.RollbackToSavepoint(sp3));

            // Rolled back to, the savepoint is gone; a second time changes nothing.
            Insert(db, "6");
            Assert.Equal(0, db.RollbackToSavepoint(sp2));
            db.Commit();
            // "4" and "5" were rolled back with sp2, and "6" was inserted afterwards.
            Assert.Equal(new[] { "1", "2", "6" }, db.getSingleColumn("SELECT name FROM my_person ORDER BY id").Cast<string>());
        }

        [Fact]
        public void TransactionSavepoint_BothModes_And_TestTransactionComplete()
        {
            // The outer object starts a real transaction, and the inner one on the same connection
            // works as a savepoint. The inner Rollback therefore drops only "b".
            var outer = new TransactionSavepoint(db);
            outer.BeginTransaction();
            Assert.False(outer.IsSavePointMode);
            Insert(db, "a");
            var inner = new TransactionSavepoint(db);
            inner.BeginTransaction();
            Assert.True(inner.IsSavePointMode);
            Insert(db, "b");
            inner.Rollback();
            outer.Commit();
            Assert.Equal(new[] { "a" }, db.getSingleColumn("SELECT name FROM my_person").Cast<string>());

            db.BeginTransaction();
            db.BeginTransaction();
            Insert(db, "c");
            // TestTransactionComplete throws while transactions are open and leaves the level at
            // 0. The count of 2 shows that "c" was committed alongside "a".
            Assert.Throws<InvalidOperationException>(() => db.TestTransactionComplete());
            Assert.Equal(0, db.TransactionLevel);
            Assert.Equal(2, Count());

            // A commit or rollback that fails is passed on; the object stays open.
            foreach (bool commit in new[] { true, false })
            {
                var ta = new TransactionSavepoint(db);
                ta.BeginTransaction();
                // The connection is killed from another one so that the Commit or Rollback fails.
                // Reconnect restores db for the next pass and for Dispose.
                int id = Convert.ToInt32(db.getScalar("SELECT CONNECTION_ID()"));
                using (var other = Servers.Open("MYSQL_DIRECT"))
                    other.KillConnection(id);
                Assert.ThrowsAny<Exception>(() => { if (commit) ta.Commit(); else ta.Rollback(); });
                Assert.False(ta.IsClosed);
                db.Reconnect();
            }
        }

        [Fact]
        public void Errors_AsExceptions()
        {
            int id = Insert(db, "a");
            // The UNIQUE name gives a duplicate entry, and a person_id with no matching person
            // violates the foreign key.
            Assert.Throws<FenvitoDuplicateEntryException>(() => Insert(db, "a"));
            Assert.Throws<FenvitoConstraintException>(() => db.nonquery("INSERT INTO my_kind VALUES (1, ?)", new Parameter("p", id + 1)));
            var e = Assert.Throws<FenvitoException>(() => db.getResultReaderEx("SELEKT 1"));
            Assert.Equal(1064, e.nativeError);
            Assert.Contains("You have an error in your SQL syntax", e.Message);
            e = Assert.Throws<FenvitoException>(() => db.nonquery("UPDATE my_nichtda SET x=1"));
            // The missing table gives native error 1146.
            Assert.Equal(1146, e.nativeError);

            // Exceptions asked for once: a TRUNCATE whose retry as DELETE fails too throws.
            db.EnableExceptionsPermanent = false;
            // NoDialog throws on any attempt to create an error dialog. ErrorDialogHelper is
            // static, so it is reset in finally.
            DB_Connection.ErrorDialogHelper = new NoDialog();
            try
            {
                db.EnableExceptions();
                e = Assert.Throws<FenvitoException>(() => db.nonquery("TRUNCATE TABLE my_nichtda"));
                Assert.Equal(1146, e.nativeError);
            }
            finally
            {
                DB_Connection.ErrorDialogHelper = null;
            }
        }

        class NoDialog : I_ErrorDialogHelper
        {
            public System.Windows.Forms.Form CreateErrorDialog(Exception e, string sqlstatement)
            {
                throw new InvalidOperationException("Fehlerdialog");
            }
        }

        [Fact]
        public void Command_ExecuteScalar_EmptyResultIsNull()
        {
            // Reflection reads the private Real_DB_Connection so that the underlying IDbCommand
            // can be tested directly. ExecuteScalar gives null when there are no rows and the
            // first value of the first row otherwise.
            var real = (IDbConnection)typeof(DB_Connection).GetField("Real_DB_Connection",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(db);
            IDbCommand cmd = real.CreateCommand();
            cmd.CommandText = "SELECT name FROM my_person";
            Assert.Null(cmd.ExecuteScalar());
            Insert(db, "a");
            Assert.Equal("a", cmd.ExecuteScalar());
        }

        [Fact]
        public void Close_Reconnect_KillConnection()
        {
            int id = db.ConnectionID;
            db.Close();
            Assert.Equal(ConnectionState.Closed, db.State);
            Assert.True(db.Reconnect());
            // After Reconnect, ConnectionID keeps the old value while the server reports a new
            // one.
            Assert.Equal(id, db.ConnectionID);
            Assert.NotEqual(id, Convert.ToInt32(db.getScalar("SELECT CONNECTION_ID()")));

            using (var other = Servers.Open("MYSQL_DIRECT"))
            {
                // The killed connection fails Ping, and killing it a second time throws
                // FenvitoIllegalOperationException.
                db.KillConnection(other.ConnectionID);
                Assert.False(other.Ping());
                Assert.Throws<FenvitoIllegalOperationException>(() => db.KillConnection(other.ConnectionID));
            }
        }

        [Fact]
        public void LockTables_UnlockTables()
        {
            // Under LOCK TABLES, reading a table that is not locked throws
            // FenvitoTableNotLockedException. After UnlockTables, autocommit is back at 1.
            db.LockTables("my_person READ");
            Assert.Throws<FenvitoTableNotLockedException>(() => db.getScalar("SELECT COUNT(*) FROM my_kind"));
            db.UnlockTables();
            Assert.Equal(0L, db.getScalar("SELECT COUNT(*) FROM my_kind"));
            Assert.Equal("1", db.gettext("SELECT @@autocommit"));
        }

        [Fact]
        public void CmdQueue_GetCommandStrings()
        {
            // GetCommandStrings returns null until the queue is enabled. The queue then keeps the
            // last 16 statements, with parameters written inline as literals, so the last entry is
            // "SELECT 19".
            Assert.Null(db.GetCommandStrings());
            db.EnableCmdQueue(true);
            for (int i = 0; i < 20; i++)
                db.getScalar("SELECT ?", new Parameter("i", i));
            var list = db.GetCommandStrings();
            Assert.Equal(16, list.Count);
            Assert.Equal("SELECT 19", list.Last());
            Assert.Equal("SELECT 19", db.GetCommandString());
        }
    }
}
