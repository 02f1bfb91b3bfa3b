namespace DatabaseLibrary.Misc {
    /// <summary>
    /// try to translate strings...
    /// </summary>
    public sealed class Sprachtools2 : I_Sprachtools {

        /// <summary>
        /// implemenation to translate strings
        /// </summary>
        public static TranslateDelegate translateDelegate = null;

        /// <summary>
        /// instance interface implementation
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string iTranslate(string key) {
            return Translate(key);
        }

        /// <summary>
        /// static variant
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Translate(string key) {
            try {
                // Only translateParamDelegate is consulted; the key itself is returned when none
                // is set or the delegate throws.
                return translateParamDelegate == null ? key : translateParamDelegate(key, new object[0]);
            } catch {
                return key;
            }
        }

        /// <summary>
        /// instance interface implementation
        /// </summary>
        /// <param name="key"></param>
        /// <param name="variablen"></param>
        /// <returns></returns>
        public string iTranslate(string key, params object[] variablen) {
            return Translate(key, variablen);
        }

        /// <summary>
        /// static variant
        /// </summary>
        /// <param name="key"></param>
        /// <param name="variablen"></param>
        /// <returns></returns>
        public static string Translate(string key, params object[] variablen) {
            try {
                // Without a delegate the key is used as a format string; a format error also
                // returns the raw key.
                return translateParamDelegate == null ? string.Format(key, variablen) : translateParamDelegate(key, variablen);
            } catch {
                return key;
            }
        }


        public static TranslateVarDelegate translateVarDelegate = null;

        public static TranslateParamDelegate translateParamDelegate = null;

    }// class
}
