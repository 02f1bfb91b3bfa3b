/*
 * Checks FenvitoDate, a nullable wrapper around DateTime. The tests cover its comparison operators
 * against other FenvitoDates and plain DateTimes, day arithmetic with and without weekend
 * skipping, calendar-week starts, the yyyymmdd integer form, null-aware Min and Max, and its
 * TypeConverter. Null handling runs through all of them: a null FenvitoDate is false under every
 * ordered operator against a date and equals only another null. In Min and Max, the second
 * argument is returned whenever either side is null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using Xunit;

namespace DatabaseLibrary.Tests
{
    public class FenvitoDateTests
    {
        /// <summary>
        /// Parsing with the invariant culture keeps the test data independent of the machine's
        /// culture.
        /// </summary>
        static DateTime D(string s) { return DateTime.ParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture); }
        /// <summary>
        /// Nil is typed as FenvitoDate, so comparisons with it pick the FenvitoDate operator
        /// overloads.
        /// </summary>
        static readonly FenvitoDate Nil = null, Mar5 = new FenvitoDate(D("2024-03-05")), Mar6 = new FenvitoDate(D("2024-03-06"));

        [Fact]
        public void OperatorsBetweenDates()
        {
            Assert.True(Nil == (FenvitoDate)null);
            Assert.True(Mar5 == new FenvitoDate(Mar5.Date) && Mar5 != Mar6);
            Assert.True(Mar5 != Nil && Nil != Mar5 && !(Mar5 == Nil) && !(Nil == Mar5));
            Assert.True(Mar5 < Mar6 && Mar6 > Mar5 && Mar5 <= new FenvitoDate(Mar5.Date) && Mar6 >= Mar5 && !(Mar6 <= Mar5));
            Assert.False(Nil < Mar5 || Mar5 < Nil || Nil > Mar5 || Mar5 > Nil);
            Assert.False(Nil <= Mar5 || Mar5 <= Nil || Nil >= Mar5 || Mar5 >= Nil);
            // Two nulls count as equal for <= and >=.
            Assert.True(Nil <= (FenvitoDate)null && Nil >= (FenvitoDate)null);
        }

        [Fact]
        public void OperatorsWithDateTime()
        {
            DateTime d = Mar5.Date;
            Assert.True(Mar5 == d && d == Mar5 && Mar6 != d && d != Mar6);
            Assert.True(Mar5 < Mar6.Date && Mar6.Date > Mar5 && Mar5 <= d && d >= Mar5 && Mar6 > d && d < Mar6);
            // A null date compares false both ways, for != as well.
            Assert.False(Nil == d || d == Nil || Nil != d || d != Nil);
            Assert.False(Nil < d || Nil <= d || Nil > d || Nil >= d || d < Nil || d <= Nil || d > Nil || d >= Nil);
        }

        [Fact]
        public void AddDays()
        {
            // Going back 5 days from 5 March 2024 crosses into February and lands on the leap day.
            Assert.Equal(D("2024-02-29"), Mar5.AddDays(-5).Date);
            FenvitoDate same = Mar5.AddDays(0);
            // AddDays(0) returns a new instance that is equal by value, not the same object.
            Assert.NotSame(Mar5, same);
            Assert.Equal(Mar5, same);
        }

        /// <summary>
        /// When the shifted date lands on a weekend it moves on to Monday. In Friday mode, a
        /// backward shift moves to the Friday before instead, while a forward shift still goes to
        /// Monday. A shift of zero leaves even a Saturday where it is.
        /// </summary>
        [Theory]
        [InlineData("2024-03-07", 1, false, "2024-03-08")]  // Thu -> Fri
        [InlineData("2024-03-08", 1, false, "2024-03-11")]  // Fri -> Sat -> Mon
        [InlineData("2024-03-08", 2, true, "2024-03-11")]   // Fri -> Sun -> Mon, forward even in Friday mode
        [InlineData("2024-03-11", -1, false, "2024-03-11")] // Mon -> Sun -> Mon
        [InlineData("2024-03-11", -2, false, "2024-03-11")] // Mon -> Sat -> Mon
        [InlineData("2024-03-11", -1, true, "2024-03-08")]  // Mon -> Sun -> Fri
        [InlineData("2024-03-11", -2, true, "2024-03-08")]  // Mon -> Sat -> Fri
        [InlineData("2024-03-09", 0, false, "2024-03-09")]  // no shift stays on Saturday
        public void AddDaysWorkWeek(string start, double days, bool fridayMode, string expected)
        {
            Assert.Equal(D(expected), new FenvitoDate(D(start)).AddDays_WorkWeek(days, fridayMode).Date);
        }

        /// <summary>
        /// With Monday as the first day, the result is the Monday that begins the calendar week
        /// after the given date. For 2024-03-06, a Wednesday, that is 2024-03-11.
        /// </summary>
        [Theory]
        [InlineData("2024-03-06", CalendarWeekRule.FirstFourDayWeek, "2024-03-11")]
        [InlineData("2020-12-30", CalendarWeekRule.FirstFourDayWeek, "2021-01-04")]
        [InlineData("2020-12-30", CalendarWeekRule.FirstDay, "2021-01-04")]  // week of 1 January is partial
        [InlineData("2017-12-28", CalendarWeekRule.FirstDay, "2018-01-01")]  // 1 January is a Monday
        public void BeginOfNextCalendarWeek(string date, CalendarWeekRule rule, string expected)
        {
            Assert.Equal(D(expected), FenvitoDate.GetBeginnNächsteKalenderwoche(D(date), new GregorianCalendar(), rule, DayOfWeek.Monday));
        }

        [Fact]
        public void IntForm()
        {
            // 20240315 splits into 2024, 3 and 15, while 0 gives three zeros rather than a date.
            Assert.Equal(new[] { 2024, 3, 15 }, FenvitoDate.IntToFenvitoDateParameter(20240315));
            Assert.Equal(new[] { 0, 0, 0 }, FenvitoDate.IntToFenvitoDateParameter(0));
            // The time of day is dropped, and null maps to 0.
            Assert.Equal(20240315, FenvitoDate.FenvitoDateToInt(new DateTime(2024, 3, 15, 23, 59, 0)));
            Assert.Equal(0, FenvitoDate.FenvitoDateToInt(null));
        }

        [Fact]
        public void MinMaxAndMaxIfNull()
        {
            Assert.Same(Mar6, FenvitoDate.Max(Mar5, Mar6));
            Assert.Same(Mar6, FenvitoDate.Max(Mar6, Mar5));
            Assert.Same(Mar5, FenvitoDate.Min(Mar5, Mar6));
            Assert.Same(Mar5, FenvitoDate.Min(Mar6, Mar5));
            // Null on either side: the second argument wins.
            Assert.Same(Mar5, FenvitoDate.Max(Nil, Mar5));
            Assert.Null(FenvitoDate.Max(Mar5, Nil));
            Assert.Same(Mar5, FenvitoDate.Min(Nil, Mar5));
            Assert.Null(FenvitoDate.Min(Mar5, Nil));
            // Calls that mix DateTime and FenvitoDate are checked with Equal rather than Same.
            Assert.Equal(Mar6, FenvitoDate.Max(Mar6.Date, Mar5));
            Assert.Equal(Mar6, FenvitoDate.Max(Mar5, Mar6.Date));
            Assert.Equal(Mar5, FenvitoDate.Min(Mar6.Date, Mar5));
            Assert.Equal(Mar5, FenvitoDate.Min(Mar5, Mar6.Date));
            Assert.Equal(Mar6.Date, FenvitoDate.Max(Mar5.Date, Mar6.Date));
            Assert.Equal(Mar5.Date, FenvitoDate.Min(Mar6.Date, Mar5.Date));
            // Null becomes a date at DateTime.MaxValue, while a non-null argument comes back as
            // the same instance.
            Assert.Equal(DateTime.MaxValue, FenvitoDate.ReturnMaxIfNull(null).Date);
            Assert.Same(Mar5, FenvitoDate.ReturnMaxIfNull(Mar5));
        }

        [Fact]
        public void ConverterBothWays()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            // The German culture gives the dd.MM.yyyy format expected below. The finally block
            // restores the old culture so later tests on this thread are unaffected.
            Thread.CurrentThread.CurrentCulture = DbTools.CI_de_DE;
            try
            {
                TypeConverter c = TypeDescriptor.GetConverter(typeof(FenvitoDate));
                Assert.Equal("05.03.2024", c.ConvertToString(Mar5));
                // The converter maps null and the empty string to each other in both directions,
                // and text it cannot parse raises FormatException.
                Assert.Equal("", c.ConvertToString(null));
                Assert.Equal(Mar5, c.ConvertFromString("05.03.2024"));
                Assert.Null(c.ConvertFromString(""));
                Assert.Throws<FormatException>(() => c.ConvertFromString("kein Datum"));
            }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }
    }
}
