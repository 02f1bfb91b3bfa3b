/*
 * Wraps a DateTime in the reference type FenvitoDate so a missing date can be null. It gives that
 * type value equality, null-aware comparisons against FenvitoDate and DateTime, and an implicit
 * conversion from DateTime. Static helpers build on these operators for Max, Min and null
 * replacement, shift dates around weekends, find the start of the next calendar week and pack
 * dates as yyyymmdd integers. FenvitoDateConverter, attached through the TypeConverter attribute,
 * lets TypeDescriptor-based code convert to and from a short date string. Day names and the short
 * time pattern are cached statically from the culture of the first thread that asks for them.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace DatabaseLibrary
{
    public class FenvitoDateConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext Context, Type SourceType)
        {
            return SourceType == typeof(string) || base.CanConvertFrom(Context, SourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            return DestinationType == typeof(string) || base.CanConvertTo(Context, DestinationType);
        }

        /// <summary>
        /// The Culture argument is not used. DateTime.Parse reads the string with the current
        /// thread's culture and throws FormatException for text it cannot read. The empty string
        /// maps to null rather than a date.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext Context, CultureInfo Culture, object Value)
        {
            if (Value is string)
            {
                if (!Value.Equals(""))
                    return new FenvitoDate(DateTime.Parse((string)Value));
                else
                    return null;
            }

            return base.ConvertFrom(Context, Culture, Value);
        }

        /// <summary>
        /// A null Value, or one that is not a FenvitoDate, becomes the empty string. This mirrors
        /// ConvertFrom, where the empty string becomes null.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext Context, CultureInfo Culture, object Value, Type DestinationType)
        {
            if (DestinationType == typeof(string))
            {
                FenvitoDate ZpDate = Value as FenvitoDate;
                if (ZpDate != null)
                    return ZpDate.Date.ToShortDateString();
                else
                    return "";
            }

            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
    }

    [TypeConverter(typeof(FenvitoDateConverter))]
    public class FenvitoDate
    {
        public readonly DateTime Date;

        public FenvitoDate(DateTime Date)
        {
            this.Date = Date;
        }

        /// <summary>
        /// Shift the date AddDays
        /// </summary>
        public FenvitoDate AddDays(double Days)
        {
            // Even with no shift a new instance is returned, so the caller never gets back the
            // same object it called on.
            if (Days == 0)
                return new FenvitoDate(Date);                                                      // for performance
            return new FenvitoDate(Date.AddDays(Days));
        }

        /// <summary>
        /// Shift the date by Days in respect to the working week.
        /// A result on a weekend moves forward to the following Monday;
        /// when shifting backwards in Friday-Mode (FridayMode => true) it moves back to the preceding Friday.
        /// </summary>
        public FenvitoDate AddDays_WorkWeek(double Days, bool FridayMode)
        {
            if (Days == 0)
                return new FenvitoDate(Date);                                                       // for performance

            // The shift counts calendar days, and only the landing day is adjusted. Friday plus 3
            // lands on Monday unchanged, while Friday plus 1 lands on Saturday and moves to
            // Monday. Monday minus 1 in FridayMode lands on Sunday and moves back 2 days to
            // Friday.
            DateTime D = Date.AddDays(Days);
            DayOfWeek DOW = D.DayOfWeek;
            if (DOW == DayOfWeek.Sunday)
                D = Days > 0 ? D.AddDays(1) : FridayMode ? D.AddDays(-2) : D.AddDays(1);
            else if (DOW == DayOfWeek.Saturday)
                D = Days > 0 ? D.AddDays(2) : FridayMode ? D.AddDays(-1) : D.AddDays(2);

            return new FenvitoDate(D);
        }

        /// <summary>
        /// The comparison is on the full DateTime including time of day, so two dates on the same
        /// day at different times are not equal. GetHashCode uses the same value, which keeps the
        /// two consistent.
        /// </summary>
        public override bool Equals(object Obj)
        {
            if (!(Obj is FenvitoDate))
                return false;

            return ((Obj as FenvitoDate).Date == Date);
        }

        public override int GetHashCode()
        {
            return Date.GetHashCode();
        }

        public override string ToString()
        {
            // The text comes from DB_Connection.DateToDBString rather than from a culture format,
            // so it differs from the converter's short date string.
            return DB_Connection.DateToDBString(Date);
        }

        /// <summary>
        /// Filled once, on first use, from the current culture's DayNames. Later culture changes on
        /// any thread do not refresh it.
        /// </summary>
        static string[] tage;
        private static String[] Tage
        {
            get
            {
                if (tage == null)
                {
                    tage = new string[7];
                    Thread.CurrentThread.CurrentCulture.DateTimeFormat.DayNames.CopyTo(tage, 0);
                }
                return tage;
            }
        }

        public String WochenTagName()
        {
            // DayOfWeek numbers Sunday as 0, which matches the order of DayNames, so the cast
            // indexes the array directly.
            return Tage[(int)Date.DayOfWeek];
        }

        public static bool operator ==(FenvitoDate A, FenvitoDate B)
        {
            // ReferenceEquals is used instead of == to avoid recursing into this operator. Two
            // nulls are equal; one null and one date are not.
            if (ReferenceEquals(B, null))
                return ReferenceEquals(A, null);
            return !ReferenceEquals(A, null) && A.Date == B.Date;
        }

        public static bool operator !=(FenvitoDate D1, FenvitoDate D2)
        {
            return !(D1 == D2);
        }

        public static bool operator <(FenvitoDate D1, FenvitoDate D2)
        {
            // Any null operand makes this false. The same holds for > below.
            return (D1 != null && D2 != null && D1.Date < D2.Date);
        }

        public static bool operator <=(FenvitoDate D1, FenvitoDate D2)
        {
            // This check makes two nulls satisfy <= and >=, while a single null makes them false.
            if (D1 == D2)
                return true;
            if (D1 == null || D2 == null)
                return false;
            return (D1.Date <= D2.Date);
        }

        public static bool operator >(FenvitoDate D1, FenvitoDate D2)
        {
            return (D1 != null && D2 != null && D1.Date > D2.Date);
        }

        public static bool operator >=(FenvitoDate D1, FenvitoDate D2)
        {
            if (D1 == D2)
                return true;
            if (D1 == null || D2 == null)
                return false;
            return (D1.Date >= D2.Date);
        }

        /// <summary>
        /// For every mixed operator with a DateTime, a null FenvitoDate makes the result false.
        /// </summary>
        public static bool operator ==(FenvitoDate D1, DateTime D2)
        {
            return (D1 != null && D1.Date == D2);
        }

        public static bool operator !=(FenvitoDate D1, DateTime D2)
        {
            return (D1 != null && D1.Date != D2);
        }

        public static bool operator <(FenvitoDate D1, DateTime D2)
        {
            return (D1 != null && D1.Date < D2);
        }

        public static bool operator <=(FenvitoDate D1, DateTime D2)
        {
            return (D1 != null && D1.Date <= D2);
        }

        public static bool operator >(FenvitoDate D1, DateTime D2)
        {
            return (D1 != null && D1.Date > D2);
        }

        public static bool operator >=(FenvitoDate D1, DateTime D2)
        {
            return (D1 != null && D1.Date >= D2);
        }

        public static bool operator ==(DateTime D1, FenvitoDate D2)
        {
            return (D2 != null && D1 == D2.Date);
        }

        public static bool operator !=(DateTime D1, FenvitoDate D2)
        {
            return (D2 != null && D1 != D2.Date);
        }

        public static bool operator <(DateTime D1, FenvitoDate D2)
        {
            return (D2 != null && D1 < D2.Date);
        }

        public static bool operator <=(DateTime D1, FenvitoDate D2)
        {
            return (D2 != null && D1 <= D2.Date);
        }

        public static bool operator >(DateTime D1, FenvitoDate D2)
        {
            return (D2 != null && D1 > D2.Date);
        }

        public static bool operator >=(DateTime D1, FenvitoDate D2)
        {
            return (D2 != null && D1 >= D2.Date);
        }

        /// <summary>
        /// Lets DateTime values stand wherever a FenvitoDate is expected. Max, Min and the
        /// ReturnIfNull helpers rely on this for their DateTime results.
        /// </summary>
        public static implicit operator FenvitoDate(DateTime DT)
        {
            return new FenvitoDate(DT);
        }


        static string customFormat;
        /// <summary>
        /// Caches the short time pattern, not a date pattern, from the culture of the first caller.
        /// </summary>
        static string CustomFormat()
        {
            if (customFormat == null)
                customFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern;

            return customFormat;
        }

        public static DateTime GetBeginnNächsteKalenderwoche(DateTime Date, Calendar Calendar, CalendarWeekRule Dtfi, DayOfWeek Dow)
        {
            // Steps forward up to 7 days until the week number differs from that of Date, so T
            // ends on the first day of the following week.
            int Wo = Calendar.GetWeekOfYear(Date, Dtfi, Dow), WoT = 0;
            DateTime T = Date;
            for (int d = 1; d < 8; d++)
            {
                T = Date.AddDays(d);
                WoT = Calendar.GetWeekOfYear(T, Dtfi, Dow);
                if (WoT != Wo)
                    break;
            }
            // The year change can start a new week number partway through a week. For example,
            // with CalendarWeekRule.FirstDay and Monday weeks, if 1 January is a Wednesday, the
            // first loop stops there. Since 7 January, a Tuesday, carries the next week number,
            // this loop walks on to 6 January, the Monday.
            if (T.Day == 1 && T.Month == 1)
                if (WoT != Calendar.GetWeekOfYear(T.AddDays(6), Dtfi, Dow))
                    for (int d = 1; d < 7; d++)
                    {
                        T = T.AddDays(1);
                        if (WoT != Calendar.GetWeekOfYear(T, Dtfi, Dow))
                            break;
                    }
            return T;
        }

        /// <summary>
        /// Splits a yyyymmdd integer into year, month and day: 20240315 gives [2024, 3, 15], and 0
        /// gives [0, 0, 0] without dividing.
        /// </summary>
        public static int[] IntToFenvitoDateParameter(int ZpDate)
        {
            int[] d = new int[3];
            if (ZpDate == 0)
                return d;
            d[0] = ZpDate / 10000;
            d[1] = (ZpDate / 100) % 100;
            d[2] = ZpDate % 100;
            return d;
        }

        public static bool IsMaxDate(DateTime DT)
        {
            // Any time on the last representable day counts, whereas IsMinDate below matches only
            // DateTime.MinValue itself or earlier.
            return DT >= DateTime.MaxValue.Date;
        }

        public static bool IsMinDate(DateTime DT)
        {
            return DT <= DateTime.MinValue;
        }

        public static DateTime Max(DateTime A, DateTime B)
        {
            return A >= B ? A : B;
        }

        public static FenvitoDate Max(FenvitoDate A, FenvitoDate B)
        {
            // If either argument is null, >= is false unless both are null, so B is returned.
            // Max(x, null) therefore yields null, and Max(null, x) yields x.
            return A >= B ? A : B;
        }

        public static FenvitoDate Max(DateTime A, FenvitoDate B)
        {
            return A >= B ? (FenvitoDate)A : B;
        }

        public static FenvitoDate Max(FenvitoDate A, DateTime B)
        {
            return A >= B ? A : (FenvitoDate)B;
        }

        public static DateTime Min(DateTime A, DateTime B)
        {
            return A < B ? A : B;
        }

        public static FenvitoDate Min(FenvitoDate A, FenvitoDate B)
        {
            // A < B is false when either argument is null, so B is returned in that case.
            return A < B ? A : B;
        }

        public static FenvitoDate Min(DateTime A, FenvitoDate B)
        {
            return A < B ? (FenvitoDate)A : B;
        }

        public static FenvitoDate Min(FenvitoDate A, DateTime B)
        {
            return A < B ? A : (FenvitoDate)B;
        }

        public static FenvitoDate ReturnMaxIfNull(FenvitoDate Eingabe)
        {
            // The null test binds to the FenvitoDate overload of ==, and DateTime.MaxValue is
            // converted implicitly into a new FenvitoDate.
            return Eingabe == null ? DateTime.MaxValue : Eingabe;
        }

        public static FenvitoDate ReturnMinIfNull(FenvitoDate Eingabe)
        {
            return Eingabe == null ? DateTime.MinValue : Eingabe;
        }


        public static String ToShortDateString(FenvitoDate ZpDate)
        {
            if (ZpDate != null)
                return ZpDate.Date.ToShortDateString();
            else
                return "";
        }

        public static String ToStringNoSec(DateTime DT)
        {
            // Dates at or below DateTime.MinValue give the empty string. Other dates are formatted
            // with the cached short time pattern, which shows the time of day only.
            return DT > DateTime.MinValue ? DT.ToString(CustomFormat()) : "";
        }

        public static String WochenTagName(DateTime DT)
        {
            return Tage[(int)DT.DayOfWeek];
        }

        /// <summary>
        /// Inverse of IntToFenvitoDateParameter's layout, yyyymmdd; for example, 15 March 2024
        /// gives 20240315. Null gives 0 and the time part is dropped.
        /// </summary>
        public static int FenvitoDateToInt(FenvitoDate ZpDate)
        {
            if (ZpDate == null)
                return 0;
            DateTime DT = ZpDate.Date;
            return DT.Year * 10000 + DT.Month * 100 + DT.Day;
        }
    }
}
