/*
 * Tests the Dal expression builder: operators on Expression produce SQL text, table aliases
 * qualify column names, and the Functions subclasses render dialect-specific SQL. Nums describes
 * table unit_nums with two columns; T has the alias "t" and U none, so their columns qualify as
 * t.n and unit_nums.n. Most tests compare only ExpressionString. Run opens a real connection
 * through Servers.Open, fills a temporary table with five rows and executes one query built with
 * that connection's Functions, so the last two tests need reachable servers.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DatabaseLibrary.Dal;
using DatabaseLibrary.MySQL;
using DatabaseLibrary.PostgreSQL;
using Xunit;

namespace DatabaseLibrary.Tests
{
    public class DalTests
    {
        public class Nums : Table
        {
            public Nums(string alias) : base("unit_nums", alias) { }
            /// <summary>
            /// Each access builds a new TableColumn bound to this instance, so it takes up whatever
            /// alias the instance carries.
            /// </summary>
            public TableColumn N { get { return new TableColumn(this, "n"); } }
            public TableColumn S { get { return new TableColumn(this, "s"); } }
        }

        static readonly Nums T = new Nums("t"), U = new Nums(null);

        [Fact]
        public void OperatorsBetweenExpressions()
        {
            Expression a = T.N, b = U.N;
            // Comparisons join the two qualified names with no spaces around the operator.
            var cases = new[] { Tuple.Create(a == b, "="), Tuple.Create(a != b, "!="), Tuple.Create(a < b, "<"),
                Tuple.Create(a > b, ">"), Tuple.Create(a <= b, "<="), Tuple.Create(a >= b, ">=") };
            foreach (var c in cases)
                Assert.Equal("t.n" + c.Item2 + "unit_nums.n", c.Item1.ExpressionString);

            // Arithmetic keeps its grouping: a sum times, and a difference from, another value.
            Assert.Equal("((t.n+unit_nums.n)*(t.n/unit_nums.n))", ((a + b) * (a / b)).ExpressionString);
            // Each arithmetic result wraps itself in parentheses, so a - (a - b) is not flattened
            // into a - a - b.
            Assert.Equal("(t.n-(t.n-unit_nums.n))", (a - (a - b)).ExpressionString);
        }

        [Fact]
        public void OperatorsWithValueOnTheRight()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            // Under German culture, 1.5m must still render with a point.
            Thread.CurrentThread.CurrentCulture = DbTools.CI_de_DE;
            try
            {
                Expression a = T.S;
                // Values are rendered MySQL-style: a quote is escaped with a backslash, DBNull
                // becomes NULL, true becomes 1, a DateTime becomes quoted yyyy-MM-dd HH:mm:ss, and
                // a byte array becomes a hex literal (10 and 255 give 0AFF).
                Assert.Equal("t.s='O\\'Brien'", (a == "O'Brien").ExpressionString);
                Assert.Equal("t.s!=NULL", (a != DBNull.Value).ExpressionString);
                Assert.Equal("t.s<1.5", (a < 1.5m).ExpressionString);
                Assert.Equal("t.s>1", (a > true).ExpressionString);
                Assert.Equal("t.s<='2024-03-05 10:11:12'", (a <= new DateTime(2024, 3, 5, 10, 11, 12)).ExpressionString);
                Assert.Equal("t.s>=X'0AFF'", (a >= new byte[] { 10, 255 }).ExpressionString);
            }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        [Fact]
        public void AndOrNotInBetween()
        {
            Expression a = T.N;
            // The | operator renders as OR and & as AND, ! wraps its operand in NOT(...), and the
            // OR group is parenthesised when it is combined with AND.
            Assert.Equal("(t.n=1 OR t.n=2) AND NOT(t.n>3 AND t.n<5)", (((a == 1) | (a == 2)) & !((a > 3) & (a < 5))).ExpressionString);
            // In with no values gives an empty string; with values, text is quoted and null
            // becomes NULL.
            Assert.Equal("", Expression.In().ExpressionString);
            Assert.Equal("IN(1,'x',NULL)", Expression.In(1, "x", null).ExpressionString);
            Functions f = new MySQL_Functions();
            // Using & on the two function results yields "MIN(...) AND MAX(...)", which Between
            // uses as its range; a DBValue is inserted as raw text.
            Assert.Equal("t.n BETWEEN MIN(unit_nums.n) AND MAX(unit_nums.n)", Expression.Between(a, f.Min(U.N) & f.Max(U.N)).ExpressionString);
            Assert.Equal("t.n BETWEEN 1 AND 5", Expression.Between(a, new DBValue("1 AND 5")).ExpressionString);
        }

        [Fact]
        public void ColumnNamesAndTableAliases()
        {
            // CreateAlias returns a Nums with the new alias; a column's Alias is alias_column when
            // the table is aliased and the bare column name otherwise.
            var v = (Nums)U.CreateAlias("v2");
            Assert.Equal("v2.n", v.N.QualifiedName);
            Assert.Equal("v2_n", v.N.Alias);
            Assert.Equal("unit_nums.n", U.N.QualifiedName);
            Assert.Equal("n", U.N.Alias);
            // Alias names that start with a digit, or are blank, are rejected.
            Assert.Throws<ArgumentException>(() => U.CreateAlias("1v"));
            Assert.Throws<ArgumentException>(() => U.CreateAlias(" "));
        }

        [Fact]
        public void CommonFunctions()
        {
            Functions f = new PostgreSQL_Functions();
            Assert.Equal("AVG(t.n) MIN(t.n) MAX(t.n) SUM(t.n) COUNT(t.n) COUNT(*)", string.Join(" ",
                new[] { f.Avg(T.N), f.Min(T.N), f.Max(T.N), f.Sum(T.N), f.Count(T.N), f.Count() }.Select(e => e.ExpressionString)));
            // Coalesce with no arguments renders as nothing at all.
            Assert.Equal("", f.Coalesce().ExpressionString);
            Assert.Equal("COALESCE(t.s,t.n,unit_nums.n)", f.Coalesce(T.S, T.N, U.N).ExpressionString);
            // Concat puts literals in double quotes with backslash escapes for " and \, and the
            // number 3 becomes the text "3".
            Assert.Equal("CONCAT(t.s,\"a\\\"b\\\\\",\"3\")", f.Concat(T.S, "a\"b\\", 3).ExpressionString);
            Assert.Equal("TRIM(t.s)", f.Trim(T.S).ExpressionString);
            Assert.Equal("t.s IS NULL", f.IsNull(T.S).ExpressionString);
        }

        [Theory]
        [InlineData("MYSQL", "LIMIT 10", "LIMIT 20,10", "LIKE", "LIKE BINARY", "NOW()",
            "DATE_ADD(NOW(), INTERVAL 3 DAY)", "DATE_ADD('2024-03-05 10:00:00', INTERVAL -1 MONTH)")]
        [InlineData("POSTGRESQL", "limit 10", "limit 10 offset 20", "ILIKE", "LIKE", "LOCALTIMESTAMP(0)",
            "(select NOW()::timestamp + interval '3 Day')", "(select '2024-03-05 10:00:00'::timestamp + interval '-1 Month')")]
        public void DialectFunctions(string dialect, string limit, string limitOffset, string likeCI, string likeCS, string now, string dayAdd, string dateAdd)
        {
            // Limit(count, offset) differs by dialect, as MySQL writes LIMIT offset,count; Day_Add
            // quotes a DateTime base and passes a string base through unchanged.
            Functions f = dialect == "MYSQL" ? (Functions)new MySQL_Functions() : new PostgreSQL_Functions();
            Assert.Equal(limit, f.Limit(10));
            Assert.Equal(limitOffset, f.Limit(10, 20));
            Assert.Equal(likeCI, f.Like_CI.ExpressionString);
            Assert.Equal(likeCS, f.Like_CS.ExpressionString);
            Assert.Equal(now, f.DateAndTime.ExpressionString);
            Assert.Equal(dayAdd, f.Day_Add("NOW()", DTInterval.Day, 3).ExpressionString);
            Assert.Equal(dateAdd, f.Day_Add(new DateTime(2024, 3, 5, 10, 0, 0), DTInterval.Month, -1).ExpressionString);
        }

        /// <summary>
        /// The query builder receives the connection's own Functions, so the dialect matches the
        /// server; Close in finally also drops the temporary table.
        /// </summary>
        static System.Collections.IList Run(string iface, Func<Functions, string> query)
        {
            DB_Connection db = Servers.Open(iface);
            try
            {
                db.nonquery("CREATE TEMPORARY TABLE unit_nums (n INT, s VARCHAR(10))");
                db.nonquery("INSERT INTO unit_nums VALUES (1,'Ab'),(2,'ab'),(3,NULL),(4,'d'),(5,'e')");
                return db.getSingleColumn(query(db.Functions));
            }
            finally { db.Close(); }
        }

        [Fact]
        public void QueryOnMariaDb()
        {
            // Between 2 and 5 without 4 keeps rows 2, 3 and 5; Limit(2,1) renders as LIMIT 1,2,
            // which skips row 2. Row 3 has a NULL s, so Coalesce falls back to "-3", and row 5
            // gives "e".
            var rows = Run("MYSQL_DIRECT", f => "SELECT " + f.Coalesce(T.S, f.Concat("-", T.N)).ExpressionString
                + " FROM unit_nums t WHERE " + (Expression.Between(T.N, new DBValue("2 AND 5")) & !(T.N == 4)).ExpressionString
                + " ORDER BY t.n " + f.Limit(2, 1));
            Assert.Equal(new[] { "-3", "e" }, rows.Cast<object>().Select(Convert.ToString));
        }

        [Fact]
        public void QueryOnPostgreSql()
        {
            // ILIKE 'a%' matches 'Ab' (row 1) and 'ab' (row 2); after ORDER BY, limit 1 offset 1
            // returns row 2.
            var rows = Run("POSTGRESQL", f => "SELECT t.n FROM unit_nums t WHERE t.s " + f.Like_CI.ExpressionString + " 'a%' AND "
                + (f.Day_Add(f.Date.ExpressionString, DTInterval.Day, 1) > f.DateAndTime).ExpressionString
                + " ORDER BY t.n " + f.Limit(1, 1));
            Assert.Equal(new[] { 2 }, rows.Cast<object>().Select(Convert.ToInt32));
        }
    }
}
