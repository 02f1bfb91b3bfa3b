/*
 * Maps booleans and signed integers onto a three-valued enum: negative or missing values become
 * Indeterminate, zero becomes False and positive becomes True.
 */
namespace DatabaseLibrary.Misc
{
    /// <summary>
    /// Backed by sbyte, so casting a member back yields -1, 0 or 1.
    /// </summary>
    public enum eTriState : sbyte
    {
        Indeterminate = -1,
        False = 0,
        True = 1
    }

    public struct TriState
    {
        /// <summary>
        /// DebuggerStepThrough makes the debugger step over these one-line conversions.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static eTriState Convert(bool B)
        {
            return B ? eTriState.True : eTriState.False;
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public static eTriState Convert(sbyte? B)
        {
            // Null is tested before the sign, so null and -5 both give Indeterminate, while 7
            // gives True.
            return ((B.HasValue) && (B.Value >= 0)) ? ((B.Value > 0) ? eTriState.True : eTriState.False) : eTriState.Indeterminate;
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public static eTriState Convert(sbyte B)
        {
            return (B < 0) ? eTriState.Indeterminate : ((B > 0) ? eTriState.True : eTriState.False);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public static eTriState Convert(int? B)
        {
            return ((B.HasValue) && (B.Value >= 0)) ? ((B.Value > 0) ? eTriState.True : eTriState.False) : eTriState.Indeterminate;
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public static eTriState Convert(int B)
        {
            return (B < 0) ? eTriState.Indeterminate : ((B > 0) ? eTriState.True : eTriState.False);
        }
    }
}
