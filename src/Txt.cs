/*
 * Loads one language text file at a time and answers lookups from it through a single lazily
 * created instance shared by all static methods. Every public method creates the instance on first
 * use. The constructor takes its language from KlaSettings and its folder from Utils, so
 * Utils.SetBaseDir must run before the first call or the default "." folder is used. Keys are
 * looked up only when they carry a "Tk:" or "TK:" prefix; otherwise, and when no entry matches,
 * the caller gets the key back unchanged.
 */
using System;

namespace ElroRel
{
    class Txt
    {
        private static Txt instance;

        private IniData text;
        private IniData token;
        private String currentLanguage;

        /// <summary>
        /// With base directory "." the file is ".\Config\Language\LANG_&lt;language&gt;.txt".
        /// Otherwise the config directory already ends in "\Config\" as set by Utils.SetBaseDir, so
        /// only "Language\..." is appended. Both fields load the same file, and the lookups read
        /// only token.
        /// </summary>
        private Txt()
        {
            currentLanguage = KlaSettings.GetInstance().Language;
            
            if(Utils.GetBaseDir().CompareTo(".") == 0)
            {
                text = new IniData(Utils.GetBaseDir() + "\\Config\\Language\\LANG_" + currentLanguage + ".txt", false);
                token = new IniData(Utils.GetBaseDir() + "\\Config\\Language\\LANG_" + currentLanguage + ".txt", false);
            }
            else
            {
                text = new IniData(Utils.GetConfigDir() + "Language\\LANG_" + currentLanguage + ".txt", false);
                token = new IniData(Utils.GetConfigDir() + "Language\\LANG_" + currentLanguage + ".txt", false);
            }         
        }

        /// <summary>
        /// On the first call the constructor loads the language from the settings, and then this
        /// method loads the given one, so the file loading happens twice. The new language is not
        /// written back to KlaSettings.
        /// </summary>
        public static void SetTxt(String Lang)
        {
            if (instance == null)
            {
                instance = new Txt();
            }
            instance.currentLanguage = Lang;
            
            if (Utils.GetBaseDir().CompareTo(".") == 0)
            {
                instance.text = new IniData(Utils.GetBaseDir() + "\\Config\\Language\\LANG_" + instance.currentLanguage + ".txt", false);
                instance.token = new IniData(Utils.GetBaseDir() + "\\Config\\Language\\LANG_" + instance.currentLanguage + ".txt", false);
            }
            else
            {
                instance.text = new IniData(Utils.GetConfigDir() + "Language\\LANG_" + instance.currentLanguage + ".txt", false);
                instance.token = new IniData(Utils.GetConfigDir() + "Language\\LANG_" + instance.currentLanguage + ".txt", false);
            }  
        }

        public static String GetCurrentLanguage()
        {
            if (instance == null)
            {
                instance = new Txt();
            }
            return instance.currentLanguage;
        }

        public static String GetText(String key)
        {
            if (instance == null)
            {
                instance = new Txt();
            }

            // Only "Tk:" and "TK:" count, so "tk:" is returned as is. Example: "Tk:Main:TITLE"
            // tries "Main:TITLE", then "All:TITLE"; if both fail, "Tk:Main:TITLE" itself comes
            // back. A null key throws at StartsWith.
            if (key.StartsWith("Tk:") || key.StartsWith("TK:"))
            {
                string retText = instance.token.GetValue(key.Substring(3));
                if (retText == null)
                {
                    string tmpKey = key.Substring(3);
                    // A key without a section part has no "All" fallback.
                    if (tmpKey.IndexOf(":") < 0)
                        return key;
                    // Substring keeps the colon, so "Main:TITLE" becomes ":TITLE" and then
                    // "All:TITLE".
                    tmpKey = tmpKey.Substring(tmpKey.IndexOf(":"));
                    tmpKey = "All" + tmpKey;
                    retText = instance.token.GetValue(tmpKey);
                    if (retText == null)
                        return key;
                    else
                        return retText;
                }
                else
                    return retText;
            }
            else
                return key;
        }

        public static String GetToken(String key)
        {
            if (instance == null)
            {
                instance = new Txt();
            }

            // Tries the bare key, then the key with "ElroRel:" in front, then with "All:" in
            // front. Example: "Tk:ERR_MAX" tries "ERR_MAX", "ElroRel:ERR_MAX" and "All:ERR_MAX".
            if (key.StartsWith("Tk:") || key.StartsWith("TK:"))
            {
                string retText = instance.token.GetValue(key.Substring(3));
                if (retText == null)
                {
                    string tmpKey = key.Substring(3);
                    tmpKey = "ElroRel:" + tmpKey;
                    retText = instance.token.GetValue(tmpKey);
                    if (retText == null)
                    {
                        tmpKey = key.Substring(3);
                        tmpKey = "All:" + tmpKey;
                        retText = instance.token.GetValue(tmpKey);
                        if (retText == null)
                            return key;
                        else
                            return retText;
                    }
                    else
                        return retText;
                }
                else
                    return retText;
            }
            else
                return key;
        }

    }
}
