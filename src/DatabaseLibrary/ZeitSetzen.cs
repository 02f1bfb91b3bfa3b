/*
 * Sets the Windows system clock from a DateTime by converting it to UTC and passing it to the
 * kernel32 SetSystemTime call. Success is reported as a bool, and exceptions are caught and traced
 * instead of thrown.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DatabaseLibrary {

    public class ZeitSetzen {

        /// <summary>
        /// Field order and 16-bit sizes follow the Win32 SYSTEMTIME layout that SetSystemTime
        /// reads; DayOfWeek counting Sunday as 0 matches it too.
        /// </summary>
        private struct str_Zeit {
            public Int16 Jahr;
            public Int16 Monat;
            public Int16 TagInDerWoche;
            public Int16 Tag;
            public Int16 Stunde;
            public Int16 Minute;
            public Int16 Sekunde;
            public Int16 Millisekunde;
        };

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetSystemTime(ref str_Zeit neueZeit);

        public static bool SetzeSystemzeit(DateTime NeueZeit) {
            try
            {
                // ToUniversalTime treats a value of kind Unspecified as local time and returns one
                // of kind Utc unchanged.
                DateTime d =  NeueZeit.ToUniversalTime(); // wg. Sommerzeit 
                
                str_Zeit z = default(str_Zeit);
                z.Jahr = (Int16)d.Year;
                z.Monat = (Int16)d.Month;
                z.TagInDerWoche = (Int16)d.DayOfWeek;
                z.Tag = (Int16)d.Day;
                z.Stunde = (Int16)d.Hour;
                z.Minute = (Int16)d.Minute;
                z.Sekunde = (Int16)d.Second;
                z.Millisekunde = (Int16)d.Millisecond;

                // A refused change, such as missing privilege, returns false.
                if (!SetSystemTime(ref z))
                    return false;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                return false;
            }
            return true;
        }
    }
}
