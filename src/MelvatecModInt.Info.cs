using System.Text;

namespace ElroRel
{
    public partial class MelvatecModInt
    {
        /// <summary>
        /// Texts of the device info; each is the ASCII text of its buffer up to the first zero byte.
        /// </summary>
        public unsafe partial struct DEV_INFO_TYPE
        {
            public string GetName()
            {
                fixed (byte* text = DevName) return GetText(text, 256);
            }

            public string GetComment()
            {
                fixed (byte* text = Comment) return GetText(text, 128);
            }

            public string GetSubDir()
            {
                fixed (byte* text = DevSubDir) return GetText(text, 128);
            }

            public string GetDesc()
            {
                fixed (byte* text = DevDesc) return GetText(text, 512);
            }
        }

        public unsafe partial struct CanDevice
        {
            public enum eCanBusType : uint
            {
                CAN = 1
            }

            public string GetName()
            {
                fixed (byte* text = Name) return GetText(text, 32);
            }

            public uint GetBusType(int channel)
            {
                return BusType[channel];
            }
        }

        private static unsafe string GetText(byte* text, int size)
        {
            int length = 0;
            while (length < size && text[length] != 0)
            {
                length++;
            }
            return Encoding.ASCII.GetString(text, length);
        }
    }
}
