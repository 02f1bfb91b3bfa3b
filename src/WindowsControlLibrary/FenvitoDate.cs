/*
 * Wraps a DateTime in an immutable reference type that compares by value, so a date can be null,
 * go through a type converter and be mixed freely with DateTime in comparisons and Min/Max. The
 * operators between two FenvitoDate values treat null as equal only to null and as unordered
 * against everything. The mixed DateTime overloads read .Date, so they need a non-null wrapper.
 * The implicit conversion from DateTime lets the mixed Min/Max overloads return either argument as
 * a FenvitoDate. Static helpers add German weekday names, display strings and the start of the
 * next calendar week.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace WindowsControlLibrary
{
    [TypeConverter(typeof(FenvitoDateConverter))]
    public class FenvitoDate
    {
        /// <summary>
        /// Set once by the constructor; Equals, GetHashCode and every operator work on this value
        /// alone.
        /// </summary>
        public readonly DateTime Date;

        public static DateTime Max(DateTime a, DateTime b)
        {
            return (a < b) ? b : a;
        }

        /// <summary>
        /// Uses the FenvitoDate &gt;= operator, which is false when either side is null, so a null
        /// on either side makes b the result: Max(x, null) is null and Max(null, x) is x.
        /// </summary>
        public static FenvitoDate Max(FenvitoDate a, FenvitoDate b)
        {
            return (a >= b) ? a : b;
        }

        public static FenvitoDate Max(DateTime a, FenvitoDate b)
        {
            // A null FenvitoDate in the mixed overloads is dereferenced by the DateTime operators
            // and throws.
            return (a < b) ? b : (FenvitoDate)a;
        }

        public static FenvitoDate Max(FenvitoDate a, DateTime b)
        {
            return  (a < b) ? (FenvitoDate)b : a;
        }

        public static DateTime Min(DateTime a, DateTime b)
        {
            return (a < b) ? a : b;
        }

        /// <summary>
        /// The FenvitoDate &lt; operator is false when either side is null, so as with Max a null
        /// on either side returns b; with equal dates b is returned too.
        /// </summary>
        public static FenvitoDate Min(FenvitoDate a, FenvitoDate b)
        {
            return (a < b) ? a : b;
        }

        public static FenvitoDate Min(DateTime a, FenvitoDate b)
        {
            return (a < b) ? (FenvitoDate)a : b;
        }

        public static FenvitoDate Min(FenvitoDate a, DateTime b)
        {
            return  (a < b) ? a : (FenvitoDate)b;
        }

        /// <summary>
        /// Compares against midnight of the last representable day, so any time on that day counts,
        /// while IsMinDate below matches only DateTime.MinValue itself.
        /// </summary>
        public static bool IsMaxDate(DateTime dt)
        {
            return dt >= DateTime.MaxValue.Date;
        }

        public static string WochenTagName(DateTime dt)
        {
            // Indexed by DayOfWeek, whose values run from Sunday = 0 to Saturday = 6, so
            // DayOfWeek.Monday (1) picks Montag.
            string[] str = new string[7] {"Sonntag","Montag","Dienstag","Mittwoch","Donnerstag","Freitag","Samstag"};
            return str[(int)dt.DayOfWeek];
        }

        public string WochenTagName()
        {
            string[] str = new string[7] { "Sonntag", "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag" };
            return str[(int)Date.DayOfWeek];
        }

        public static bool IsMinDate(DateTime dt)
        {
            return dt <= DateTime.MinValue;
        }

        public FenvitoDate(DateTime date)
        {
            Date = date;
        }

        public override String ToString()
        {
            // The text comes from DB_Connection.DateToDBString, so a change there changes how this
            // type prints.
            return DB_Connection.DateToDBString(Date);
        }

        public override bool Equals(Object obj)
        {       
            if (obj is FenvitoDate)
            {
                //Einfacher Typ. Werte müssen verglichen werden
                FenvitoDate p = (FenvitoDate)obj;
                // DateTime equality compares ticks only, so two dates with equal ticks but a
                // different Kind count as equal.
                return (p.Date == Date);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equals compares by Date, so the hash is taken from Date too.
            return Date.GetHashCode();
        }

        public static bool operator == (FenvitoDate d1, FenvitoDate d2)
        {
            // The object casts keep this operator from calling itself recursively; with both null
            // the result is true, and with exactly one null Equals returns false.
            if ((object)d1 != null)
                return d1.Equals(d2);

            if ((object)d2 == null)
                return true;
            else
                return d2.Equals(d1);
        }

        public static bool operator != (FenvitoDate d1, FenvitoDate d2)
        {
            return !(d1 == d2);
        }

        public static bool operator < (FenvitoDate d1, FenvitoDate d2)
        {
            // d1 == null binds to the FenvitoDate == overload above, since null cannot convert to
            // DateTime. A null on either side makes all four ordering operators false, so for a
            // null x neither x <= y nor x > y holds.
            if (d1 == null)
                return false;
            if (d2 == null)
                return false;
            return d1.Date < d2.Date;
        }

        public static bool operator <= (FenvitoDate d1, FenvitoDate d2)
        {
            if (d1 == null)
                return false;
            if (d2 == null)
                return false;
            return d1.Date <= d2.Date;
        }

        public static bool operator > (FenvitoDate d1, FenvitoDate d2)
        {
            if (d1 == null)
                return false;
            if (d2 == null)
                return false;
            return d1.Date > d2.Date;
        }

        public static bool operator >= (FenvitoDate d1, FenvitoDate d2)
        {
            if (d1 == null)
                return false;
            if (d2 == null)
                return false;
            return d1.Date >= d2.Date;
        }

        /// <summary>
        /// Mixed DateTime operators read .Date directly, so a null FenvitoDate throws instead of
        /// comparing false.
        /// </summary>
        public static bool operator == (FenvitoDate d1, DateTime d2)
        {
            return d1.Date == d2;
        }

        public static bool operator !=(FenvitoDate d1, DateTime d2)
        {
            return d1.Date != d2;
        }

        public static bool operator <(FenvitoDate d1, DateTime d2)
        {
            return d1.Date < d2;
        }

        public static bool operator <=(FenvitoDate d1, DateTime d2)
        {
            return d1.Date <= d2;
        }

        public static bool operator >(FenvitoDate d1, DateTime d2)
        {
            return d1.Date > d2;
        }

        public static bool operator >=(FenvitoDate d1, DateTime d2)
        {
            return d1.Date >= d2;
        }

        public static bool operator ==(DateTime d1, FenvitoDate d2)
        {
            return d1 == d2.Date;
        }

        public static bool operator !=(DateTime d1, FenvitoDate d2)
        {
            return d1 != d2.Date;
        }

        public static bool operator <(DateTime d1, FenvitoDate d2)
        {
            return d1 < d2.Date;
        }

        public static bool operator <=(DateTime d1, FenvitoDate d2)
        {
            return d1 <= d2.Date;
        }

        public static bool operator >(DateTime d1, FenvitoDate d2)
        {
            return d1 > d2.Date;
        }

        public static bool operator >=(DateTime d1, FenvitoDate d2)
        {
            return d1 >= d2.Date;
        }

        /// <summary>
        /// Each conversion creates a new wrapper; this is what lets the mixed Min/Max overloads
        /// return their DateTime argument.
        /// </summary>
        public static implicit operator FenvitoDate(DateTime dt)
        {
            return new FenvitoDate(dt);
        }

        public static String ToShortDateString(FenvitoDate ZpDate)
        {
            // Null gives an empty string; otherwise the current culture's short date pattern is
            // used.
            if (ZpDate != null)
                return ZpDate.Date.ToShortDateString();
            return "";
        }
	
	/// <summary>
	/// Returns the first day of the calendar week that follows the one containing date, under the
	/// caller's calendar, week rule and first weekday.
	/// </summary>
	public static DateTime GetBeginnNächsteKalenderwoche(DateTime date, System.Globalization.Calendar calendar, System.Globalization.CalendarWeekRule dtfi, DayOfWeek dow )
        {
            // Wochendatum bestimmen
            int woche = calendar.GetWeekOfYear(date, dtfi, dow);

            int nextweek = 0;
            DateTime result = date;
            // Steps forward one day at a time, at most seven, and stops at the first day whose
            // week number differs from that of date; if none differs, result ends as date plus
            // seven days.
            for (int i = 1; i < 8; ++i)
            {
                result = date.AddDays(i);
                nextweek = calendar.GetWeekOfYear(result, dtfi, dow);
                if (nextweek != woche)
                {
                    // wir sind bereits in der nächsten Kalenderwoche
                    break;
                }
            }

            // Fires only when the loop landed on 1 January and that week's number differs from the
            // one six days later, meaning 1 January opens a partial week. Example: rule FirstDay,
            // Monday as first weekday, 1 January a Friday: 1 January is week 1 and 7 January is
            // week 2, so the inner loop advances to 4 January, the first Monday.
            if (result.Day == 1 && result.Month == 1 && nextweek != calendar.GetWeekOfYear(result.AddDays(6), dtfi, dow))
            {
                // wenn die morgige Kalenderwoche nicht zuünftig mehr existiert, dann beginnt die Kalenderwoche erst am 4.Januar
                for (int i = 1; i < 7; i++)
                {
                    result = result.AddDays(1);
                    if (nextweek != calendar.GetWeekOfYear(result, dtfi, dow))
                    {
                        break;
                    }
                }
            }
            return result;
        }

        public static string ToStringNoSec(DateTime dt)
        {
            // DateTime.MinValue prints as an empty string. HH is the 24-hour clock and the dots
            // are literal, so a time of 14:07:59 prints as 14:07 with the seconds dropped.
            if (dt > DateTime.MinValue)
            {
                return dt.ToString("dd.MM.yyyy HH:mm");
            }
            return "";
        }
    }
}
