/*
 * Contract for translating a text key, optionally with parameters, plus matching delegate types;
 * TranslateDelegate and TranslateVarDelegate share one signature.
 */
using System;

namespace DatabaseLibrary.Misc {
    public interface I_Sprachtools {
        String iTranslate(String key);
        String iTranslate(String key, params Object[] variablen);
    }

    public delegate String TranslateDelegate(String key);
    public delegate String TranslateParamDelegate(String key, params Object[] variablen);
    public delegate String TranslateVarDelegate(String key);
}
