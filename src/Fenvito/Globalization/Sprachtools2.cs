// Ein Stub-Übersetzer, der einfach nur die benötigten Interfaces liefert
// dabei aber die Textübergabe einfach ignoriert.
// Wird im Datenbankkode für die Fehlerabfragen verwendet.

#region using...
using System;
#endregion

namespace Fenvito.Globalization
{
	/// <summary>
	/// Keys pass through untranslated.
	/// </summary>
	public sealed class Sprachtools2: I_Sprachtools
	{
        #region I_Sprachtools Members

        public string iTranslate(string key)
        {
            return Translate(key);
        }

        public static string Translate(string key)
        {
            return key;
        }

        public string iTranslate(string key, params object[] variablen)
        {
            return Translate(key, variablen);
        }

        /// <summary>
        /// The key is the format pattern, so literal braces must be doubled and each placeholder
        /// needs a matching argument.
        /// </summary>
        public static string Translate(string key, params object[] variablen)
        {
            return String.Format(key, variablen);
        }

        #endregion
    }
}
