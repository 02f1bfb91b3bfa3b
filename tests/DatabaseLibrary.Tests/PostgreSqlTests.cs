/*
 * Runs DB_Connection and DB_PostgreSQLConnection against PostgreSQL. The constructor creates a
 * temporary sequence and table in the test's own session, and Dispose closes that session. The
 * Insert helper adds a name and a price by positional binding, and most tests build their data
 * with it. The tests cover parameter binding and the types read back, reader access by column
 * name, the single-row and single-column rules, blobs, nested transactions, insert ids taken from
 * the sequence, the server's time function, unique violations, the command queue and the file log,
 * and Ping with Reconnect.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using DatabaseLibrary.PostgreSQL;
using Npgsql;
using Xunit;

namespace DatabaseLibrary.Tests
{
    /// <summary>
    /// DB_Connection on PostgreSQL. Each test has its own connection, so its temporary table and
    /// sequence are seen by no one else and vanish with the connection.
    /// </summary>
    public class PostgreSqlTests : IDisposable
    {
        /// <summary>
        /// Both statements go to the server in one nonquery call. The id column takes its default
        /// from the sequence, so ids start at 1 in every session, and GetInsertID reads that
        /// sequence later.
        /// </summary>
        const string CreateArtikel =
            "CREATE TEMP SEQUENCE pg_artikel_seq; " +
            "CREATE TEMP TABLE pg_artikel (id int PRIMARY KEY DEFAULT nextval('pg_artikel_seq'), " +
            "name text UNIQUE, preis numeric(10,2), datum timestamp, bild bytea)";

        readonly DB_Connection db = Servers.Open("POSTGRESQL");

        public PostgreSqlTests()
        {
            db.nonquery(CreateArtikel);
        }

        public void Dispose()
        {
            // Closing the session drops the temporary sequence and table with it.
            db.Close();
        }

        void Insert(string name, object preis)
        {
            // preis may be null, which binds SQL NULL; the Getmore test relies on this.
            db.nonquery("INSERT INTO pg_artikel (name, preis) VALUES (?, ?)", new Parameter("name", name), new Parameter("preis", preis));
        }

        [Fact]
        public void Connect_WithSchema_SetsSearchPathAndReadsServerInfo()
        {
            // Without a schema too.
            Assert.StartsWith("PostgreSQL ", db.ServerInfo);
            Assert.True(db.ServerVers > 0);

            // PostgreSQL reserves names beginning with pg_ for its own schemas, so pg_schema cannot
            // be created; the search path names it all the same.
            var pg = new DB_PostgreSQLConnection();
            // A database string of the form "name/schema" makes the part after the slash the
            // search_path, even though no schema of that name can exist.
            pg.Connect(Servers.Database + "/pg_schema", Servers.Host, Servers.PostgreSqlPort, Servers.User, Servers.Password);
            try
            {
                Assert.Equal("pg_schema", pg.getSingleColumn("SELECT current_setting('search_path')")[0]);
                Assert.StartsWith("PostgreSQL ", pg.ServerInfo);
                int num = int.Parse((string)pg.getSingleColumn("SHOW server_version_num")[0]);
                // server_version_num is major * 10000 + minor. ServerVers is expected to be major
                // * 1000000 + minor * 10000, so 160004 gives 16 * 1000000 + 4 * 10000 = 16040000.
                Assert.Equal(num / 10000 * 1000000L + num % 10000 * 10000L, pg.ServerVers);
            }
            finally
            {
                pg.Close();
            }
        }

        [Fact]
        public void Nonquery_BindsEveryKindOfParameter()
        {
            var datum = new DateTime(2024, 2, 29, 13, 14, 15);
            // A zero byte, an apostrophe (39), a backslash (92) and 255.
            var bild = new byte[] { 0, 39, 92, 255 };
            Assert.Equal(1, db.nonquery("INSERT INTO pg_artikel (name, preis, datum, bild) VALUES (?, ?, ?, ?)",
                new Parameter("name", "Müller's Größe"), new Parameter("preis", 12.5m),
                new Parameter("datum", datum), new Parameter("bild", bild)));
            Assert.Equal(1, db.nonquery("INSERT INTO pg_artikel (name, preis, datum, bild) VALUES (?, ?, ?, ?)",
                new Parameter("name", "leer"), new Parameter("preis", null),
                new Parameter("datum", null), new Parameter("bild", null)));

            // numeric reads back as decimal, timestamp as DateTime and bytea as byte[]. Matching
            // on preis = 12.5m also checks that a decimal parameter is bound correctly.
            IList row = db.getSingleRow_Raw("SELECT name, preis, datum, bild FROM pg_artikel WHERE preis = ?", new Parameter("preis", 12.5m));
            Assert.Equal(new object[] { "Müller's Größe", 12.5m, datum, bild }, row);
            Assert.Equal(new object[] { null, null, null }, db.getSingleRow_Raw("SELECT preis, datum, bild FROM pg_artikel WHERE name = ?", new Parameter("name", "leer")));

            // Each ? binds its own value, whatever the names.
            Assert.Equal(2L, db.getScalar("SELECT count(*) FROM pg_artikel WHERE name = ? OR name = ?", new Parameter("name", "leer"), new Parameter("name", "Müller's Größe")));
            // Both parameters are named "a", yet each one fills its own ? in order.
            Assert.Equal("eins|zwei", db.gettext("SELECT ? || '|' || ?", new Parameter("a", "eins"), new Parameter("a", "zwei")));
        }

        [Fact]
        public void GetResultReaderEx_ReadsCachedResultByName()
        {
            Insert("Schraube", 0.25m);
            // PostgreSQL folds the unquoted alias Bezeichnung to lower case, which is why GetName
            // returns "bezeichnung". The lookups by "bezeichnung" and "Preis" show that names are
            // matched without regard to case.
            using (DataReaderEx r = db.getResultReaderEx("SELECT id, name AS Bezeichnung, preis FROM pg_artikel"))
            {
                Assert.True(r.Read());
                Assert.Equal("Schraube", r.GetString("bezeichnung"));
                Assert.Equal(0.25m, r.GetDecimal("Preis"));
                Assert.Equal("bezeichnung", r.GetName(1));
                // A missing column gives -1 rather than an exception.
                Assert.Equal(-1, r.TryGetOrdinal("fehlt"));
                Assert.False(r.Read());
            }
        }

        [Fact]
        public void GetSingleRow_NoneOneAndMoreRows()
        {
            const string sql = "SELECT id, name FROM pg_artikel WHERE preis < ?";
            // The int parameter 10 is compared with the numeric column preis. On an empty table
            // both calls return null.
            Assert.Null(db.getSingleRow(sql, new Parameter("preis", 10)));
            Assert.Null(db.getSingleRow_Raw(sql, new Parameter("preis", 10)));

            Insert("Mutter", 5m);
            // getSingleRow returns the int id as the text "1", while getSingleRow_Raw keeps it as
            // an int. The id is 1 because the sequence is new.
            Assert.Equal(new[] { "1", "Mutter" }, db.getSingleRow(sql, new Parameter("preis", 10)));
            Assert.Equal(new object[] { 1, "Mutter" }, db.getSingleRow_Raw(sql, new Parameter("preis", 10)));

            Insert("Bolzen", 7m);
            // With two matching rows both calls throw.
            Assert.Throws<Exception>(() => db.getSingleRow(sql, new Parameter("preis", 10)));
            Assert.Throws<Exception>(() => db.getSingleRow_Raw(sql, new Parameter("preis", 10)));
        }

        [Fact]
        public void GetSingleColumn_AsTextRawAndInt32()
        {
            Insert("Mutter", 5m);
            Insert("Bolzen", 7m);
            const string sql = "SELECT preis FROM pg_artikel ORDER BY preis";
            Assert.Equal(new[] { "Mutter", "Bolzen" }, db.getSingleColumn("SELECT name FROM pg_artikel ORDER BY preis"));
            // The raw column keeps the decimals, while getSingleColumn_Int32 turns 5m and 7m into
            // 5 and 7.
            Assert.Equal(new object[] { 5m, 7m }, db.getSingleColumn_Raw(sql));
            Assert.Equal(new[] { 5, 7 }, db.getSingleColumn_Int32(sql));
            Assert.Empty(db.getSingleColumn_Int32("SELECT id FROM pg_artikel WHERE id < 0"));
            Assert.Throws<ArgumentException>(() => db.getSingleColumn_Int32("SELECT id, preis FROM pg_artikel"));
        }

        [Fact]
        public void Gettext_KeepsQuestionMarkInLiteral()
        {
            // The ? inside the string literal is left alone, and only the ? outside it is bound.
            // On the empty table gettext returns null.
            Assert.Equal("Wer? Müller", db.gettext("SELECT 'Wer? ' || ?", new Parameter("name", "Müller")));
            Assert.Null(db.gettext("SELECT name FROM pg_artikel"));
        }

        [Fact]
        public void GetScalar_GivesTypedValueOrNull()
        {
            Insert("Mutter", 5m);
            Assert.Equal(1L, db.getScalar("SELECT count(*) FROM pg_artikel WHERE name = ?", new Parameter("name", "Mutter")));
            // When no row matches, getScalar returns null, not DBNull.
            Assert.Null(db.getScalar("SELECT preis FROM pg_artikel WHERE name = ?", new Parameter("name", "fehlt")));
        }

        [Fact]
        public void Getmore_GivesAllRowsWithNulls()
        {
            Insert("Mutter", 5m);
            Insert("Bolzen", null);
            // Each element of getmore's result is an IList for one row, and a NULL column reads as
            // null.
            IList rows = db.getmore("SELECT name, preis FROM pg_artikel ORDER BY id");
            Assert.Equal(2, rows.Count);
            Assert.Equal(new object[] { "Mutter", 5m }, (IList)rows[0]);
            Assert.Equal(new object[] { "Bolzen", null }, (IList)rows[1]);
        }

        [Fact]
        public void WriteBlob_ReplacesAndReadBlobReadsBack()
        {
            db.nonquery("CREATE TEMP TABLE pg_bild (id int PRIMARY KEY, daten bytea)");
            var gross = new byte[25000];
            new Random(7).NextBytes(gross);
            // The first write creates the row. The second replaces its two bytes with 25000 random
            // ones from the fixed seed, and writing null then makes ReadBlob return null.
            db.WriteBlob("pg_bild", "daten", "id", 3, new byte[] { 1, 2 });
            db.WriteBlob("pg_bild", "daten", "id", 3, gross);
            Assert.Equal(gross, db.ReadBlob("pg_bild", "daten", "id", 3));
            db.WriteBlob("pg_bild", "daten", "id", 3, null);
            Assert.Null(db.ReadBlob("pg_bild", "daten", "id", 3));
        }

        [Fact]
        public void Transaction_NestedCommitAndRollback()
        {
            db.BeginTransaction();
            db.BeginTransaction();
            Insert("Mutter", 5m);
            db.Commit();
            // After the inner Commit the level is 1, so nothing is committed yet.
            Assert.Equal(1, db.TransactionLevel);
            db.Commit();
            db.BeginTransaction();
            Insert("Bolzen", 7m);
            db.Rollback();
            Assert.Equal(0, db.TransactionLevel);
            Assert.Equal(new[] { "Mutter" }, db.getSingleColumn("SELECT name FROM pg_artikel"));
        }

        [Fact]
        public void GetInsertID_ReadsTableSequence()
        {
            // A DB_PostgreSQLConnection of its own, with its own temporary objects, because
            // temporary tables and sequences exist only in the session that created them.
            var pg = new DB_PostgreSQLConnection();
            pg.Connect(Servers.Database, Servers.Host, Servers.PostgreSqlPort, Servers.User, Servers.Password);
            try
            {
                pg.nonquery(CreateArtikel);
                pg.nonquery("INSERT INTO pg_artikel (name) VALUES (?)", new Parameter("name", "Mutter"));
                pg.nonquery("INSERT INTO pg_artikel (name) VALUES (?)", new Parameter("name", "Bolzen"));
                // After two inserts from a new sequence, the id of the last insert is 2.
                Assert.Equal(2, pg.GetInsertID("pg_artikel"));
                Assert.Equal("Bolzen", pg.getSingleColumn("SELECT name FROM pg_artikel WHERE id = ?", new Parameter("id", 2))[0]);
            }
            finally
            {
                pg.Close();
            }
        }

        [Fact]
        public void DateAndTime_GivesServerTime()
        {
            // ExpressionString is an SQL expression placed into the SELECT. The value comes back
            // as a DateTime without milliseconds, within one minute of the client's clock.
            object now = db.getScalar("SELECT " + db.Functions.DateAndTime.ExpressionString);
            DateTime dt = Assert.IsType<DateTime>(now);
            Assert.Equal(0, dt.Millisecond);
            Assert.InRange(dt, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void UniqueViolation_ThrowsAndConnectionGoesOn()
        {
            Insert("Mutter", 5m);
            // A unique violation arrives as Npgsql's PostgresException with SQLSTATE 23505. The
            // count query afterwards shows that the connection still answers and that the first
            // row was kept.
            var e = Assert.Throws<PostgresException>(() => Insert("Mutter", 6m));
            Assert.Equal("23505", e.SqlState);
            Assert.Equal(1L, db.getScalar("SELECT count(*) FROM pg_artikel"));
        }

        [Fact]
        public void CmdQueueAndFileLog_RecordStatements()
        {
            Assert.Null(db.GetCommandStrings());
            db.EnableCmdQueue(true);
            db.getScalar("SELECT 1");
            for (int i = 2; i <= 17; i++)
                db.getScalar("SELECT ?", new Parameter("i", i));
            Assert.Equal(Enumerable.Repeat("SELECT ?", 16), db.GetCommandStrings());

            // The log file's name is built from the temp path, today's date and the ConnectionID.
            // It is deleted first so that content from an earlier run cannot count.
            string file = Path.GetTempPath() + "PgSQL_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + db.ConnectionID + ".txt";
            File.Delete(file);
            db.WriteFileLogEntry("vor dem Einschalten");
            db.EnableFileLogging(true);
            Insert("Mutter", 5m);
            db.WriteFileLogEntry("Eintrag");
            db.EnableFileLogging(false);
            db.getScalar("SELECT 18");
            string log = File.ReadAllText(file);
            File.Delete(file);
            // The expected content has the statement with its placeholders, ";\r\n" and a newline,
            // then the entry and a newline. The entry written before enabling and the SELECT 18
            // after disabling are both absent.
            Assert.Equal("INSERT INTO pg_artikel (name, preis) VALUES (?, ?);\r\n" + Environment.NewLine + "Eintrag" + Environment.NewLine, log);
        }

        [Fact]
        public void Ping_TrueWhileOpenFalseAfterClose()
        {
            Assert.True(db.Ping());
            // Ping reports false once the connection is closed. Reconnect then opens a new
            // session, and ConnectionID must equal that session's backend pid.
            db.Close();
            Assert.False(db.Ping());

            Assert.True(db.Reconnect());
            Assert.True(db.Ping());
            Assert.Equal(Convert.ToInt32(db.getScalar("SELECT pg_backend_pid()")), db.ConnectionID);

            // Disposing a connection leaves it in the Closed state.
            var other = Servers.Open("POSTGRESQL");
            other.Dispose();
            Assert.Equal(System.Data.ConnectionState.Closed, other.State);
        }
    }
}
