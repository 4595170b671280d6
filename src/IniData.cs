using System;
using System.Collections.Generic;

namespace ElroRel
{
    /// <summary>
    /// The texts of an INI file such as a language file, looked up as "Section:Key".
    /// </summary>
    class IniData : IniReader
    {
        private Dictionary<string, string> values;

        public IniData(String filename, bool ignoreCase)
        {
            values = new Dictionary<string, string>(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
            ReadFile(filename);
        }

        /// <summary>
        /// Returns null when the key is absent.
        /// </summary>
        public String GetValue(String key)
        {
            String value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public override void StartSection(String section)
        {
        }

        public override void AddTag(String tagName, String tagValue)
        {
            values[tagName] = tagValue;
        }

        public override String CheckError()
        {
            return "";
        }

        public override void AddKlaModIntTag(String tagName, String tagValue, String group)
        {
        }
    }
}
