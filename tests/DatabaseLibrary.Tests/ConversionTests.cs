/*
 * Unit tests for the static conversion helpers of DB_Connection and the getters of DataReaderEx,
 * run without a server. The date tests expect zero dates in several formats, and empty input, to
 * map to DateTime.MinValue. Row builds a one-row in-memory DataTable and wraps its reader in
 * DataReaderEx, already positioned on that row, so the name-based getters can be checked directly.
 * The culture-sensitive test switches the thread to German and restores the previous culture in a
 * finally block.
 */
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using Xunit;

namespace DatabaseLibrary.Tests
{
    public class ConversionTests
    {
        [Theory]
        [InlineData("05.03.2024", "2024-03-05")]
        [InlineData("2024-03-05 10:11:12", "2024-03-05")]
        [InlineData("05/03/2024", "2024-03-05")]
        [InlineData("00.00.0000", null)]
        [InlineData("0000-00-00", null)]
        [InlineData("0000-00-00 00:00:00", null)]
        [InlineData("00/00/0000", null)]
        [InlineData("", null)]
        public void DBStringToDate(string s, string expected)
        {
            // A null expectation stands for DateTime.MinValue, which is what every zero or empty
            // input must give.
            DateTime d = expected == null ? DateTime.MinValue : DateTime.ParseExact(expected, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            Assert.Equal(d, DB_Connection.DBStringToDate(s));
        }

        [Fact]
        public void DatesToDB()
        {
            // DateToDBString writes month and day without leading zeros and drops the time of day.
            Assert.Equal("2024-3-5", DB_Connection.DateToDBString(new DateTime(2024, 3, 5, 10, 0, 0)));
            // A midnight value gives only the date, with no time part.
            Assert.Equal("2024-03-05", DB_Connection.DateTimeToDBString(new DateTime(2024, 3, 5)));
            // The 999 milliseconds are dropped, not rounded up to 08.
            Assert.Equal("2024-03-05 00:00:07", DB_Connection.DateTimeToDBString(new DateTime(2024, 3, 5, 0, 0, 7, 999)));
            Assert.Null(DB_Connection.DBStringToFenvitoDate(DBNull.Value));
            // A DateTime passed in comes back unchanged, which the test checks through the Date
            // member of the result.
            Assert.Equal(new DateTime(2024, 3, 5, 1, 2, 3), DB_Connection.DBStringToFenvitoDate(new DateTime(2024, 3, 5, 1, 2, 3)).Date);
        }

        [Fact]
        public void NumbersAndNulls()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            // German culture uses a comma as the decimal separator, so the expected point shows
            // that DecimalToDBDecimal ignores the current culture and keeps two decimals.
            Thread.CurrentThread.CurrentCulture = DbTools.CI_de_DE;
            try { Assert.Equal("-1234.50", DB_Connection.DecimalToDBDecimal(-1234.50m)); }
            finally { Thread.CurrentThread.CurrentCulture = old; }
            // -1 serves as the NULL marker both ways: IntToDB turns it into NULL, and DBToInt
            // returns it for DBNull and null.
            Assert.Equal("NULL", DB_Connection.IntToDB(-1));
            Assert.Equal("0", DB_Connection.IntToDB(0));
            Assert.Equal(-1, DB_Connection.DBToInt(DBNull.Value));
            Assert.Equal(-1, DB_Connection.DBToInt(null));
            Assert.Equal(42, DB_Connection.DBToInt(42L));
            // NullsafeInt treats both 0 and -1 as no value; NullsafeString treats an empty string
            // as null but keeps whitespace.
            Assert.Null(DB_Connection.NullsafeInt(0));
            Assert.Null(DB_Connection.NullsafeInt(-1));
            Assert.Equal(7, DB_Connection.NullsafeInt(7));
            Assert.Null(DB_Connection.NullsafeString(null));
            Assert.Null(DB_Connection.NullsafeString(""));
            Assert.Equal(" ", DB_Connection.NullsafeString(" "));
        }

        /// <summary>A cached reader on one row with the given columns.</summary>
        static DataReaderEx Row(params object[] nameValue)
        {
            // Arguments alternate name and value; a null value becomes DBNull in a column typed
            // object, since there is no value to take a type from.
            var t = new DataTable();
            var values = new object[nameValue.Length / 2];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = nameValue[2 * i + 1] ?? DBNull.Value;
                t.Columns.Add((string)nameValue[2 * i], nameValue[2 * i + 1] == null ? typeof(object) : values[i].GetType());
            }
            t.Rows.Add(values);
            // Read is called here, so callers can use the getters straight away.
            var r = new DataReaderEx(t.CreateDataReader());
            Assert.True(r.Read());
            return r;
        }

        [Fact]
        public void OlderReader_CachedByName()
        {
            var t = new DataTable();
            t.Columns.Add("Name", typeof(string));
            t.Rows.Add("x");
            // The older DataReaderEx finds columns by name regardless of case, while GetName still
            // reports the original spelling.
            var r = new WindowsControlLibrary.DataReaderEx(t.CreateDataReader());
            Assert.True(r.Read());
            Assert.Equal("x", r["name"]);
            Assert.Equal("Name", r.GetName(0));
        }

        [Theory]
        [InlineData(12345, "123.45", "1.2345")]
        [InlineData(-250, "-2.50", "-0.025")]
        [InlineData(-5, "-0.05", "-0.0005")]
        public void FixedDecimals(int stored, string fixed2, string fixed4)
        {
            // GetFixed2NKS divides the stored integer by 100 and GetFixed4NKS by 10000: 12345
            // gives 123.45 and 1.2345, and -5 gives -0.05 and -0.0005.
            DataReaderEx r = Row("v", stored);
            Assert.Equal(decimal.Parse(fixed2, CultureInfo.InvariantCulture), r.GetFixed2NKS("v"));
            Assert.Equal(decimal.Parse(fixed4, CultureInfo.InvariantCulture), r.GetFixed4NKS("v"));
        }

        [Fact]
        public void NullsafeGetters()
        {
            // In an all-NULL row each getter returns its default: 0, or the given 7, an empty
            // string, 0m, false, and null for the date.
            DataReaderEx n = Row("i", null, "s", null, "d", null, "b", null, "f", null);
            Assert.Equal(0, n.GetNullsafeInt("i"));
            Assert.Equal(7, n.GetNullsafeInt("i", 7));
            Assert.Equal("", n.GetNullsafeString("s"));
            Assert.Equal(0m, n.GetNullsafeDecimal("d"));
            Assert.False(n.GetNullsafeBoolean("b"));
            Assert.Null(n.GetFenvitoDate("f"));
            // Columns are named in upper case and looked up in lower case; when a value is
            // present, the default of 7 is ignored, the double 1.5 becomes 1.5m, and 1 reads as
            // true.
            DataReaderEx v = Row("I", 5, "S", "x", "D", 1.5, "B", 1);
            Assert.Equal(5, v.GetNullsafeInt("i"));
            Assert.Equal(5, v.GetNullsafeInt("i", 7));
            Assert.Equal("x", v.GetNullsafeString("s"));
            Assert.Equal(1.5m, v.GetNullsafeDecimal("d"));
            Assert.True(v.GetNullsafeBoolean("b"));
        }

        [Fact]
        public void FenvitoDateArrayAndStream()
        {
            // GetFenvitoDate accepts either a DateTime or date text; for NULL, GetArray gives an
            // empty array while GetBlob gives null.
            DataReaderEx r = Row("dt", new DateTime(2024, 3, 5, 1, 2, 3), "text", "2024-03-06", "blob", new byte[] { 1, 2, 3 }, "none", null);
            Assert.Equal(new DateTime(2024, 3, 5, 1, 2, 3), r.GetFenvitoDate("dt").Date);
            Assert.Equal(new DateTime(2024, 3, 6), r.GetFenvitoDate("text").Date);
            Assert.Equal(new byte[] { 1, 2, 3 }, r.GetArray("blob"));
            Assert.Equal(new byte[] { 1, 2, 3 }, r.GetStream("blob").ToArray());
            Assert.Empty(r.GetArray("none"));
            Assert.Null(r.GetBlob("none"));
        }
    }
}
