/*
 * Holds one shared, lazily created instance with the current user and three configurations: the
 * working one, a base one and a KlaModInt one. Creating the instance takes no lock.
 */
namespace ElroRel
{
    class Data
    {
        private static Data instance;

        private User toolUser;

        internal User ToolUser { get { return toolUser; } set { toolUser = value; } }
        private Config baseConf;
        private Config conf;

        private Config klaModIntConf;

        private Data()
        {
            conf = new Config();
            baseConf = new Config();
            klaModIntConf = new Config();
            toolUser = new User();
        }
        public static Data GetInstance()
        {
            if (instance == null)
            {
                instance = new Data();
            }
            return instance;
        }
        public static Config GetConfig()
        {
            return GetInstance().conf;
        }
        /// <summary>
        /// Replaces the working configuration; later GetConfig calls return the new object, while
        /// references to the old one keep the old data.
        /// </summary>
        public Config CreateNewConfig()
        {
            return instance.conf = new Config();
        }
        public static Config GetBaseConfig()
        {
            return GetInstance().baseConf;
        }
        public static Config GetKlaModIntConfig()
        {
            return GetInstance().klaModIntConf;
        }
    }
}
