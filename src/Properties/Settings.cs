using System.Collections.Specialized;
using System.Configuration;

namespace ElroRel.Properties
{
    /// <summary>
    /// Application settings: the language codes and their names, where index i of one list belongs
    /// to index i of the other.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>GER</string>\r\n  <string>ENG</string>\r\n</ArrayOfString>")]
        public StringCollection Languages
        {
            get { return (StringCollection)this["Languages"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>German</string>\r\n  <string>English</string>\r\n</ArrayOfString>")]
        public StringCollection LanguageNames
        {
            get { return (StringCollection)this["LanguageNames"]; }
        }
    }
}
