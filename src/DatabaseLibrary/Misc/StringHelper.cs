/*
 * Turns possibly null database values into text and builds a 64-bit string hash.
 */
using System;

namespace DatabaseLibrary.Misc
{
    public static class StringHelper
    {
        public static string NullSafe_ToString(object O)
        {
            return ((O == null) | (O is DBNull)) ? "" : O.ToString();
        }

        public static long GetLongHashCode(string Value)
        {
            long NewHash = (long)Value.GetHashCode() << 32;
            char[] ReversedValue = Value.ToCharArray();

            Array.Reverse(ReversedValue);

            // A negative reversed-string hash is sign-extended, so it subtracts from the shifted
            // upper half.
            NewHash = NewHash + new string(ReversedValue).GetHashCode();

            return NewHash;
        }
    }
}
