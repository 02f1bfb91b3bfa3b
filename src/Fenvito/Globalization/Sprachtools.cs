/*
 * Translation interface mapping a key, optionally with variable arguments, to text.
 */
namespace Fenvito.Globalization {
	public interface I_Sprachtools {
		string iTranslate(string key);
		string iTranslate(string key, params object[] variablen);
	}
}
