/*
 * Wraps one INI file path around the Windows profile-string functions from kernel32 for keyed
 * reads and writes. Typed helpers convert to and from strings and fall back to a caller default.
 * ReadMultipleLines reads the raw file text instead. Every call goes to the file and nothing is
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Ini
{
    /// <summary>
    /// Access an INI file to store or load data
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// Passed unchanged to the Windows functions, which look up a bare file name in the Windows
        /// directory rather than the working directory.
        /// </summary>
        public string path;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
                 string key, string def, StringBuilder retVal,
            int size, string filePath);

        /// <summary>
        /// INIFile Constructor.
        /// </summary>
        /// <param name="INIPath">Path of the INI file</param>
        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        /// <param name="Section">Section name</param>
        /// <param name="Key">Key Name</param>
        /// <param name="Value">Value Name</param>
        public void WriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        public string ReadValue(string Section, string Key)
        {
            // The 255-character buffer caps the result, so longer values come back cut short; a
            // missing key or section yields the empty default.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }

        /// <summary>
        /// Extract for all elements wich contains the string provied as parameter
        /// </summary>
        public List<string> ReadMultipleLines(string contains)
        {
            // Matches case-insensitively against whole raw lines in any section, keys, values and
            // comments alike, and echoes every line to the console.
            string[] lines = System.IO.File.ReadAllLines(this.path);
            List<string> list = new List<string>();

            foreach (string s in lines)
            {
                if (s.ToUpper().Contains(contains.ToUpper()))
                {
                    list.Add(s);
                }
                System.Console.WriteLine(s);
            }
            return list;
        }

        public string ReadString(string Section, string Key, string def)
        {
            String value = this.ReadValue(Section, Key);
            // A key stored with an empty value also yields def, since it reads the same as a
            // missing key.
            if (value.Length == 0)
            {
                return def;
            }
            return value;
        }

        public void WriteInt(string Section, string Key, int Value)
        {
            this.WriteValue(Section, Key, Value.ToString());
        }

        public int ReadInt(string Section, string Key, int def)
        {
            String value = this.ReadValue(Section, Key);
            try
            {
                // Empty, non-numeric or out-of-range text makes Parse throw and returns def; e.g.
                // "3000000000" gives def here but parses in ReadLong.
                return Int32.Parse(value);
            }
            catch (Exception)
            {
                return def;
            }
        }

        public void WriteLong(string Section, string Key, long Value)
        {
            this.WriteValue(Section, Key, Value.ToString());
        }

        public long ReadLong(string Section, string Key, long def)
        {
            String value = this.ReadValue(Section, Key);
            try
            {
                return Int64.Parse(value);
            }
            catch (Exception)
            {
                return def;
            }
        }

        public void WriteBool(string Section, string Key, Boolean Value)
        {
            // Boolean.ToString writes True or False, which ReadBool reads back case-insensitively.
            this.WriteValue(Section, Key, Value.ToString());
        }

        public Boolean ReadBool(string Section, string Key, Boolean def)
        {
            String value = this.ReadValue(Section, Key);
            // Only TRUE, in any case, gives true; any other non-empty text such as 1 or yes gives
            // false rather than def.
            if (value != null && value.Length != 0)
            {
                return (value.ToUpper() == "TRUE");
            }
            else
            {
                return def;
            }
        }
    }
}
