/*
 * Holds a group, key and value string triple, filled by the constructor and replaceable later
 * through its properties; nothing checks or converts them, so null or empty strings are kept as
 * given.
 */
namespace ElroRel
{
    class MelvatecModIntParam
    {
        private string paramGroup;
        private string paramKey;
        private string paramValue;

        public string ParamGroup
        {
            get { return paramGroup; }
            set { paramGroup = value; }
        }

        public string ParamKey
        {
            get { return paramKey; }
            set { paramKey = value; }
        }

        public string ParamValue
        {
            get { return paramValue; }
            set { paramValue = value; }
        }

        /// <summary>
        /// All three parameters are strings, so passing them in the wrong order still compiles but
        /// mislabels the entry.
        /// </summary>
        public MelvatecModIntParam(string paramGroup, string paramKey, string paramValue)
        {
            this.paramGroup = paramGroup;
            this.paramKey = paramKey;
            this.paramValue = paramValue;
        }
    }
}
