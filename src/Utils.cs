/*
 * Holds the program's base and config directories, plus small number helpers. ParseInt and
 * ParseFloat read text within a range and can report a failure through ErrorHandler with a "Tk:"
 * key. The hex formatters give fixed-width "0x" strings. SetBaseDir sets both directories
 * together, and Txt relies on this when it builds its file path.
 */
using System;

namespace ElroRel
{
    public enum ParamType
    {
        UNDEF,
        KD_UNDEF = UNDEF,
        KD_CHAR,
        KD_INT,
        KD_LONG,
        KD_UCHAR,
        KD_UINT,
        KD_ULONG,
        KD_FLOAT,
        KD_STRING
    }

    public enum DisplayFormat
    {
        UNDEF, 
        FORMAT_DEC,
        FORMAT_HEX
    }

    class Utils
    {
        /// <summary>
        /// Both stay "." until SetBaseDir runs.
        /// </summary>
        private static string baseDir = ".";
        private static string configDir = ".";
        /// <summary>
        /// Shows ERR_INVALID_NUMBER with the file name and line and returns 0, so a caller cannot
        /// tell a failed parse from a valid 0.
        /// </summary>
        public static int ParseInt(String value, int min, int max, String filename, int lineNr)
        {
            Int32 result;
            if (ParseInt(value, min, max, out result, false))
            {
                return result;
            }
            ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_INVALID_NUMBER", filename, lineNr);
            return 0;
        }

        public static bool ParseInt(String value, int min, int max, out Int32 result, bool displayError)
        {
            result = 0;

            value = value.ToUpper();
            // An X at index 1, as in "0x1F", selects hex parsing of the rest. An X anywhere else
            // skips both branches and the parse fails. Hex text is read as a bit pattern, so
            // "0xFFFFFFFF" gives -1 before the range check.
            int index = value.IndexOf('X');

            // The string is in hex
            if (index == 1)
            {
                value = value.Substring(2);
                if (Int32.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out result) == true)
                {
                    if (result >= min && result <= max)
                    {
                        return true;
                    }
                }
            }

            // String is not in hex
            if (index < 0)
            {
                if (Int32.TryParse(value, out result) == true)
                {
                    if (result >= min && result <= max)
                    {
                        return true;
                    }
                }
            }
            // After a failed parse result is 0, so ERR_MIN is shown unless max is below 0.
            // Example: "0x20" with max 16 parses to 32 and shows ERR_MAX with "16".
            if (displayError)
            {
                if (result > max)
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_MAX", max.ToString());
                }
                else
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_MIN", min.ToString());
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the invariant culture, so the dot is the decimal point and commas are group
        /// separators: "1,000.5" reads as 1000.5. The bounds are whole numbers.
        /// </summary>
        public static bool ParseFloat(String value, int min, int max, out float result, bool displayError)
        {
            result = 0;

            value = value.ToUpper();

            // Text that is no number gives false and the error, as ParseInt does.
            if (float.TryParse(value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out result)
                && result >= min && result <= max)
            {
                return true;
            }

            if (displayError)
            {
                if (result > max)
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_MAX", max.ToString());
                }
                else
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_MIN", min.ToString());
                }
            }
            return false;
        }

        /// <summary>
        /// Negative values print as their 32-bit pattern, so -1 prints as "0xFFFFFFFF".
        /// </summary>
        public static string ToHexString8(int i)
        {
            return "0x" + i.ToString("X8");
        }

        /// <summary>
        /// The cast keeps only the low 16 bits: 0x12345 prints "0x2345", and 65535 prints "0xFFFF".
        /// </summary>
        public static string ToHexString4(int i)
        {
            short s = (short) i; 
            return "0x" + s.ToString("X4");
        }

        public static String GetBaseDir()
        {
            return baseDir;
        }

        public static String GetConfigDir()
        {
            return configDir;
        }

        /// <summary>
        /// Any directory other than "." gets "\Config\" appended for the config directory, so
        /// "D:\App" gives "D:\App\Config\". A null dir throws at CompareTo.
        /// </summary>
        public static void SetBaseDir(String dir)
        {
            baseDir = dir;
            if (dir.CompareTo(".") == 0)
            {
                configDir = dir;
            }
            else
            {
                 configDir = dir + "\\Config\\";
            }

        }

    }

}
