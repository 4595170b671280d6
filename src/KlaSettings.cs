/*
 * Keeps the program's user settings in one INI file through a single lazily created KlaSettings
 * object. Each property goes to the IniFile on every get and set, under the Settings section with
 * one key per value, and nothing is cached in the object. A getter returns a fixed default when
 * its key is missing. Callers go through GetInstance, which fixes the file path from the base
 * directory on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LibGit2Sharp;
using Ini;
using System.Windows.Forms;

namespace ElroRel
{
    internal class KlaSettings
    {
        private IniFile iniFile;
        private static KlaSettings instance = null;
        private string section = "Settings";
        /// <summary>
        /// Protected so callers go through GetInstance. The INI path depends on the base directory:
        /// when it is "." the Config folder is taken relative to it, otherwise a ElroRel subfolder
        /// is inserted first.
        /// </summary>
        protected KlaSettings()
        {
            if (Utils.GetBaseDir().Equals("."))
            {
                iniFile = new IniFile(Utils.GetBaseDir() + @"/Config/ElroRel.ini");
            }
            else
            {
                iniFile = new IniFile(Utils.GetBaseDir() + @"/ElroRel/Config/ElroRel.ini");
            }
        }

        /// <summary>
        /// The first call creates the instance and later calls return that same object, so the INI
        /// path is decided once, by the base directory at that first call.
        /// </summary>
        public static KlaSettings GetInstance()
        {
            if (instance==null)
            {
                instance = new KlaSettings();
            }
            return instance;
        }

        /// <summary>
        /// Stored as two separate integer keys. When both are missing the size is 600 by 400, and a
        /// missing key falls back on its own.
        /// </summary>
        public Size FrameSize
        {
            get
            {
                int width = iniFile.ReadInt("Settings", "FrameWidth", 600);
                int height = iniFile.ReadInt("Settings", "FrameHeight", 400);
                return new Size(width, height);
            }
            set
            {
                iniFile.WriteInt("Settings", "FrameWidth", value.Width);
                iniFile.WriteInt("Settings", "FrameHeight", value.Height);
            }
        }
        /// <summary>
        /// Two integer keys as well, with defaults X 300 and Y 200.
        /// </summary>
        public Point FrameLoc
        {
            get
            {
                int X = iniFile.ReadInt("Settings", "FrameLocX", 300);
                int Y = iniFile.ReadInt("Settings", "FrameLocY", 200);
                return new Point(X, Y);
            }
            set
            {
                iniFile.WriteInt("Settings", "FrameLocX", value.X);
                iniFile.WriteInt("Settings", "FrameLocY", value.Y);
            }
        }
        /// <summary>
        /// Stored as a long. A missing key yields the fixed default given here.
        /// </summary>
        public long Operator
        {
            get
            {
                return iniFile.ReadLong("Settings", "Operator", 265610133359768);
            }
            set
            {
                iniFile.WriteLong("Settings", "Operator", value);
            }
        }
        /// <summary>
        /// Also a long with its own fixed default when the key is missing.
        /// </summary>
        public long System
        {
            get
            {
                return iniFile.ReadLong("Settings", "System", 735156772504079);
            }
            set
            {
                iniFile.WriteLong("Settings", "System", value);
            }
        }
        /// <summary>
        /// Long value that is 0 when the key is absent.
        /// </summary>
        public long Show
        {
            get
            {
                return iniFile.ReadLong("Settings", "Show", 0);
            }
            set
            {
                iniFile.WriteLong("Settings", "Show", value);
            }
        }
        public bool ShowHelp
        {
            // Help is shown by default: a missing key reads as true.
            get { return iniFile.ReadBool("Settings", "ShowHelp", true); }
            set
            {
                iniFile.WriteBool("Settings", "ShowHelp", value);
            }
        }
        /// <summary>
        /// Read-only here. The value comes from the ConfigVersion key, and "Unknown" stands in when
        /// it is absent.
        /// </summary>
        public string ShowDatVersion
        {
            get
            {
                return iniFile.ReadString("Settings", "ConfigVersion", "Unknown");
            }
        }

        /// <summary>
        /// Address of the dat-files repository that Help > Update Dat Files clones.
        /// </summary>
        public string DatFilesRepository
        {
            get
            {
                return iniFile.ReadString("Settings", "DatFilesRepository", "https://git.example/devices/datfiles.git");
            }
        }

        /// <summary>
        /// Default 380 when the key is missing.
        /// </summary>
        public int SplitterPosition
        {
            get
            {
                return iniFile.ReadInt("Settings", "SplitterPosition", 380);
            }
            set
            {
                iniFile.WriteInt("Settings", "SplitterPosition", value);
            }
        }

        /// <summary>
        /// The attribute names GER, the same fallback the getter uses. Strings are written through
        /// WriteValue rather than a typed writer.
        /// </summary>
        [System.Configuration.DefaultSettingValueAttribute("GER")]
        public string Language
        {
            get
            {
                return iniFile.ReadString("Settings", "Language", "GER");
                
            }
            set {
                iniFile.WriteValue("Settings", "Language", value);
            }
        }
        public int FrameState
        {
            // Integer key with default 0.
            get { return iniFile.ReadInt("Settings", "FrameState", 0); }
            set {
                iniFile.WriteInt("Settings", "FrameState", value);
            }
        }
        /// <summary>
        /// Default 10 when the key is absent.
        /// </summary>
        public int UpdateTimer
        {
            get
            {
                return iniFile.ReadInt("Settings", "UpdateTimer", 10);
            }
            set
            {
                iniFile.WriteInt("Settings", "UpdateTimer", value);
            }
        }
        /// <summary>
        /// Column index to sort by, 6 when unset.
        /// </summary>
        public int SortColumn
        {
            get { return iniFile.ReadInt("Settings", "SortColumn", 6); }
            set { iniFile.WriteInt("Settings", "SortColumn", value); }
        }
        /// <summary>
        /// Nine independent flags, SortOrder_0 to SortOrder_8, each its own key and each true when
        /// missing.
        /// </summary>
        public bool SortOrder_0
        {
            get { return iniFile.ReadBool("Settings", "SortOrder_0", true); }
            set { iniFile.WriteBool("Settings", "SortOrder_0", value); }
        }
        public bool SortOrder_1
        {
            get { return iniFile.ReadBool("Settings", "SortOrder_1", true); }
            set { iniFile.WriteBool("Settings", "SortOrder_1", value); }
        }
        public bool SortOrder_2
        {
            get { return iniFile.ReadBool("Settings", "SortOrder_2", true); }
            set { iniFile.WriteBool("Settings", "SortOrder_2", value); }
        }
        public bool SortOrder_3
        {
            get { return iniFile.ReadBool("Settings", "SortOrder_3", true); }
            set { iniFile.WriteBool("Settings", "SortOrder_3", value); }
        }
        public bool SortOrder_4
        {
            get { return iniFile.ReadBool("Settings", "SortOrder_4", true); }
            set { iniFile.WriteBool("Settings", "SortOrder_4", value); }
        }
        public bool SortOrder_5
        {
            get { return iniFile.ReadBool("Settings", "SortOrder_5", true); }
            set { iniFile.WriteBool("Settings", "SortOrder_5", value); }
        }
        public bool SortOrder_6
        {
            get { return iniFile.ReadBool("Settings", "SortOrder_6", true); }
            set { iniFile.WriteBool("Settings", "SortOrder_6", value); }
        }
        public bool SortOrder_7
        {
            get { return iniFile.ReadBool("Settings", "SortOrder_7", true); }
            set { iniFile.WriteBool("Settings", "SortOrder_7", value); }
        }
        public bool SortOrder_8
        {
            get { return iniFile.ReadBool("Settings", "SortOrder_8", true); }
            set { iniFile.WriteBool("Settings", "SortOrder_8", value); }
        }
        /// <summary>
        /// Counter kept as an integer key, 0 when absent.
        /// </summary>
        public int DBCOptionsCounter
        {
            get { return iniFile.ReadInt("Settings", "DBCOptionsCounter", 0); }
            set { iniFile.WriteInt("Settings", "DBCOptionsCounter", value); }
        }
        /// <summary>
        /// Folder path stored as a plain string through WriteValue.
        /// </summary>
        public string DBCFolder
        {
            get { return iniFile.ReadString("Settings", "DBCFolder", ""); }
            set { iniFile.WriteValue("Settings", "DBCFolder", value); }
        }
        /// <summary>
        /// Reads the key of that name in the Settings section. An empty string comes back when the
        /// key is absent.
        /// </summary>
        public string GetExportDBCType(string key)
        {
            return iniFile.ReadString("Settings", key, "");
        }
        /// <summary>
        /// Returns what IniFile.ReadMultipleLines yields for the given text. Unlike the other
        /// members, no section name is passed here.
        /// </summary>
        public List<string> GetMultipleMasks(string contains)
        {   
            return iniFile.ReadMultipleLines(contains);
        }
    }
    
}
