/*
 * Wraps a native Cdecl library through P/Invoke and exposes it as one lazily created instance that
 * keeps a single selected device handle and that device's info struct. Reads and writes to the
 * selected device go through a shared byte buffer. Integers are packed and unpacked one byte at a
 * time, low byte first, floats go through BitConverter, and strings are ASCII bytes ending in a
 * zero. Each call on the selected device that gets RET_INVALID_HANDLE resets the handle to
 * DEVICE_ID_NONE, so IsConnected turns false from then on. SetSelectedDevice has to run before
 * reads and writes: it stores the handle, then ReadModuleData refreshes the device info and loads
 * the configuration that matches the device signature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using static ElroRel.MelvatecModInt;

namespace ElroRel
{
    public partial class MelvatecModInt
    {
        // defines ret type
        public const short RET_DBC_ERR_FILE_WRITE = -1;
        public const short RET_DBC_ERR_MOD_TRANSFER = -2;
        /// <summary>
        /// RET_ERROR is zero, so Init counts every other code as success, including the negative
        /// codes and RET_INVALID_HANDLE.
        /// </summary>
        public const short RET_ERROR = 0;
        public const short RET_OK = 1;
        public const short RET_INVALID_HANDLE = 2;
        public const short RET_INVALID_PARAMETER = 3;

        /// <summary>
        /// Zero doubles as the "no device selected" marker. Handles equal to it are skipped when
        /// the list is built, and DeviceListChanged tests the library's answer against it.
        /// </summary>
        public const int DEVICE_ID_NONE = 0;
        public const int DEVICE_ID_MASK = 0xFF00;
        public const int DEVICE_ID_FUSE = 0x0A00;
        public const int DEVICE_ID_SC = 0x0E00;
        public const int DEVICE_ID_MC2 = 0x1000;

        /// <summary>
        /// While set, DataChanged answers true without asking the library, so every parameter
        /// counts as changed.
        /// </summary>
        bool forceUpdate;

        // to read data from device
        byte[] data;

        // the selected device handle
        // only one device can be selected at the time
        int hSelectedDev = DEVICE_ID_NONE;

        bool sendEnabled = false;

        // device info of the selected device
        DEV_INFO_TYPE deviceInfo;

        /// <summary>
        /// Raised by Exit before the library cleanup call, so handlers run while the library is
        /// still initialised.
        /// </summary>
        public event Action OnExit;

        public unsafe partial struct DEV_INFO_TYPE
        {
            /// <summary>
            /// InsertDeviceItem orders by this value, and GetIntTypeString maps only 0 and 1 to a
            /// name.
            /// </summary>
            public short intType;
            /// <summary>
            /// GetModeString matches this value against MELVATEC_MOD_DEV_MODE_TYPE.
            /// </summary>
            public short DevMode;      // Normal, Boot, 
            public short PicId;
            public short DataSize;
            /// <summary>
            /// ReadModuleData uses this to choose the configuration to read, and GetSignatureString
            /// shows it as eight hex digits.
            /// </summary>
            public int Signatur;
            public short SwVer;
            public short HwVer;
            public int serNu;
            public int canId;
            fixed byte Comment[128];
            fixed byte DevSubDir[128];
            fixed byte DevName[256];
            fixed byte DevDesc[512];
        }

        /// <summary>
        /// GetModeString compares these values as ints with DevMode. MELVATEC_DEV_MODE_UNKNOWN and
        /// any value outside the list both give "Unknown".
        /// </summary>
        public enum MELVATEC_MOD_DEV_MODE_TYPE
        {
            MELVATEC_DEV_MODE_NORMAL = 0x0000,
            MELVATEC_DEV_MODE_BOOT = 0x0001,
            MELVATEC_DEV_MODE_ERASING = 0x0002,
            MELVATEC_DEV_MODE_FLASHING = 0x0003,
            MELVATEC_DEV_MODE_SWITCH_TO_NORMAL = 0x0004,
            MELVATEC_DEV_MODE_CHECK = 0x0005,
            MELVATEC_DEV_MODE_UNKNOWN = 0x0006
        }

        /// <summary>
        /// The platform's DLL search resolves this name on the first imported call. If the DLL
        /// cannot be found, that call throws, and Init catches it and returns false.
        /// </summary>
        const string DllFilePath = "MelvatecModInt.dll";

        //////////////////////////////////////////////////////////////////////////
        /// DLL import 
        /// 

        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_Init([MarshalAs(UnmanagedType.LPStr)] string path);                         // Init
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_Exit();                      // clean up

        /// <summary>
        /// DeviceListChanged reads any non-zero result as "changed".
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_DeviceListChanged();
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_GetNumberOfDevices();
        /// <summary>
        /// A result of DEVICE_ID_NONE means there is no device at that index, and ReadDeviceList
        /// skips it.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern int MelvatecMod_GetDeviceHandle(short DevInd);

        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_GetDevInfo(int hDev, ref DEV_INFO_TYPE pDi);

        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_DataChanged(int hDev, short Addr, short iLen);
        /// <summary>
        /// The library writes iLen bytes into pDst, so callers grow the buffer to at least iLen
        /// before the call.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_GetData(
            int hDev,
            short Addr,
            short iLen,
            [MarshalAs(UnmanagedType.LPArray)] byte[] pDst);
        /// <summary>
        /// Sends iLen bytes from the front of pSrc. Bytes after that are not sent, even if the
        /// shared buffer is larger.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_WriteData(
            int hDev,
            short Addr,
            short iLen,
            [MarshalAs(UnmanagedType.LPArray)] byte[] pSrc);

        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_Cmd(
            int hDev,
            ushort Cmd);

        /// <summary>
        /// DstLen is in/out: it goes in as the buffer size and comes back as the text length, which
        /// callers use to cut the decoded string.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_GetDevStatusStr(
            int hDev,
            short Ind_,
            [MarshalAs(UnmanagedType.LPArray)] byte[] pDst,
            ref short pDstLen,
            short DstMaxLen);
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_GetMeasDataStr(
            int hDev,
            short Ind_,
            [MarshalAs(UnmanagedType.LPArray)] byte[] Dst,
            ref short DstLen,
            short DstMaxLen);
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_GetMeasDescStr(
            int hDev,
            short Ind_,
            [MarshalAs(UnmanagedType.LPArray)] byte[] Dst,
            ref short DstLen,
            short DstMaxLen);
        /// <summary>
        /// No length is passed, so the caller supplies a 256-byte buffer.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_GetInterfaceName(
            int hDev,
            [MarshalAs(UnmanagedType.LPArray)] byte[] intName);


        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_InitBootMode(int hDev);
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_ExitBootMode(int hDev);

        /// <summary>
        /// The file name is passed as raw bytes, so the caller has to add the terminating zero
        /// itself.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_LoadFirmware(
            int hDev,
            [MarshalAs(UnmanagedType.LPArray)] byte[] szHexFile_);

        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_ReadDevice(
            int hDev,
            [MarshalAs(UnmanagedType.LPArray)] byte[] szHexFile_,
            short iReadType);

        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_ClearDevice(
            int hDev,
            [MarshalAs(UnmanagedType.LPArray)] byte[] szHexFile_);

        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern int MelvatecMod_GetLoadFirmwareStatus(
            int hDev,
            ref short CurrAdr,
            ref short percentage);
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern int MelvatecMod_GetLastLoadFirmwareResult(
            int hDev);

        /// <summary>
        /// LPStr marshals path and fileName as zero-terminated ANSI strings.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_GetDescData(
            int hDev,
            uint options,
            [MarshalAs(UnmanagedType.LPStr)] string path,
            [MarshalAs(UnmanagedType.LPStr)] string fileName);
        /// <summary>
        /// Takes a raw pointer, so the caller must pass the address of an int that stays valid for
        /// the whole call.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern unsafe short MelvatecMod_GetDescTransferStatus(
            int hDev,
            int* plDestDone_);

        /// <summary>
        /// The library fills a struct of fixed size that holds a count and 64 inline device
        /// records.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        static extern short MelvatecMod_DetectDevices(ref CanDevices pCanDevices);

        public bool ForceUpdate { get => forceUpdate; set => forceUpdate = value; }
        public bool SendEnabled { get => sendEnabled; set => sendEnabled = value; }

        /// <summary>
        /// The shared buffer starts at 64 bytes. ReadValue, ReadValueFloat and WriteValue allocate
        /// a bigger one only when a parameter length is larger, while the float and string methods
        /// replace the buffer outright.
        /// </summary>
        private MelvatecModInt()
        {
            forceUpdate = false;
            hSelectedDev = DEVICE_ID_NONE;
            deviceInfo = new DEV_INFO_TYPE();
            data = new byte[64];
        }

        public static MelvatecModInt instance;
        /// <summary>
        /// Creates the instance on the first call and returns the same object on every later call.
        /// </summary>
        public static MelvatecModInt GetInstance()
        {
            if (instance == null)
            {
                instance = new MelvatecModInt();
            }
            return instance;
        }

        /// <summary>
        /// Any exception from the native call is turned into false, for example a missing DLL or
        /// entry point. Any return code other than RET_ERROR gives true.
        /// </summary>
        public bool Init(string path)
        {
            bool ret;

            try
            {
                ret = (MelvatecMod_Init(path) != RET_ERROR);
            }
            catch (Exception)
            {
                return false;
            }

            return ret;
        }

        /// <summary>
        /// Returns the library's raw code and lets exceptions from the native call reach the
        /// caller, unlike Init.
        /// </summary>
        public short Init2(string path)
        {
            return MelvatecMod_Init(path);
        }

        /// <summary>
        /// Handlers run first, then the library cleanup, and the library's result is returned
        /// widened to int.
        /// </summary>
        public int Exit()
        {
            OnExit?.Invoke();
            return MelvatecMod_Exit();
        }

        /// <summary>
        /// Maps 0 to "RS232" and 1 to "CAN". Any other value gives an empty string.
        /// </summary>
        public string GetIntTypeString(int intType)
        {
            switch (intType)
            {
                case 0:
                    return "RS232";
                case 1:
                    return "CAN";
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Lists BOOT, CHECK, ERASING, FLASHING and SWITCH_TO_NORMAL in a different order from the
        /// enum. Because each case returns, the order has no effect.
        /// </summary>
        public string GetModeString(int deviceMode)
        {
            switch (deviceMode)
            {
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_NORMAL:
                    return "Normal";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_BOOT:
                    return "Boot";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_CHECK:
                    return "Check";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_ERASING:
                    return "Erasing";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_FLASHING:
                    return "Flashing";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_SWITCH_TO_NORMAL:
                    return "Switch Normal";
                default:
                    break;
            }
            return "Unknown";
        }
        /// <summary>
        /// The byte count comes from Param.GetParamLength. For example, value 0x1234 with length 2
        /// becomes data[0] = 0x34 and data[1] = 0x12, and any bits above that length are dropped.
        /// Every failure is reported as the same write error key through ErrorHandler.ShowError,
        /// and RET_INVALID_HANDLE also clears the selected device.
        /// </summary>
        public void WriteValue(short address, ParamType type, uint value)
        {
            short len = (short)Param.GetParamLength(type);
            if (data.Length < len)
            {
                data = new byte[len];
            }
            for (int i = 0; i < len; i++)
            {
                // The byte cast keeps the low eight bits, and the shift moves the next eight bits
                // into place for the next step.
                data[i] = (byte)value;
                value >>= 8;
            }

            try
            {
                switch (MelvatecMod_WriteData(hSelectedDev, address, len, data))
                {
                    case RET_OK:
                        break;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = DEVICE_ID_NONE;
                        ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
                        break;
                    case RET_ERROR:
                    default:
                        ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
                        break;
                }
            }
            catch (Exception)
            {
                ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
            }
        }

        /// <summary>
        /// Replaces the shared buffer with the four bytes of the single-precision value in the
        /// machine's byte order, then sends len bytes from it. Error handling is the same as in
        /// WriteValue.
        /// </summary>
        public void WriteValueFloat(short address, ParamType type, float value)
        {
            short len = (short)Param.GetParamLength(type);
            data = BitConverter.GetBytes(value);
            try
            {
                switch (MelvatecMod_WriteData(hSelectedDev, address, len, data))
                {
                    case RET_OK:
                        break;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = DEVICE_ID_NONE;
                        ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
                        break;
                    case RET_ERROR:
                    default:
                        ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
                        break;
                }
            }
            catch (Exception)
            {
                ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
            }
        }

        /// <summary>
        /// Builds a new buffer of exactly size bytes. Each char is cast to a byte, which keeps only
        /// the low eight bits of its UTF-16 code unit. The last byte is then forced to zero, so at
        /// most size - 1 characters are kept. For example, size 8 with "ABCDEFGHIJ" sends "ABCDEFG"
        /// followed by a zero.
        /// </summary>
        public void WriteStringValue(short address, ParamType type, string value, int size)
        {
            short len = (short)size;
            char[] ch = value.ToCharArray();
            data = new byte[size];
            // Copies only as many characters as fit: the longer input is cut to the buffer length,
            // and a shorter input leaves the remaining bytes zero.
            if (ch.Length > data.Length)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = (byte)ch[i];
                }
            }
            else
            {
                for (int i = 0; i < ch.Length; i++)
                {
                    data[i] = (byte)ch[i];
                }
            }
            data[size - 1] = 0;
            try
            {
                switch (MelvatecMod_WriteData(hSelectedDev, address, len, data))
                {
                    case RET_OK:
                        break;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = DEVICE_ID_NONE;
                        ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
                        break;
                    case RET_ERROR:
                    default:
                        ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
                        break;
                }
            }
            catch (Exception)
            {
                ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
            }
        }

        // reads a measurement signal and returns string [DescriptionString][MeasurementString]
        public string ReadMeasurement(int channel)
        {
            // The two 100-byte buffers receive the description and the value. dstLen and len go in
            // as 100 and come back holding the real text lengths.
            byte[] dst = new byte[100];
            byte[] dstDesc = new byte[100];
            short dstLen = 100;
            short len = 100;
            short maxLen = 100;

            try
            {
                // The description is read first. RET_ERROR and RET_INVALID_HANDLE end the method
                // with null, and any other code goes on to read the value.
                short returnVal = MelvatecMod_GetMeasDescStr(hSelectedDev, (short)channel, dstDesc, ref dstLen, maxLen);
                switch (returnVal)
                {
                    case RET_ERROR:
                        return null;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = DEVICE_ID_NONE;
                        return null;
                    case RET_OK:
                    default:
                        // Only RET_OK builds a result. Any other code leaves the inner switch and
                        // ends at the final null.
                        returnVal = MelvatecMod_GetMeasDataStr(hSelectedDev, (short)channel, dst, ref len, maxLen);
                        switch (returnVal)
                        {
                            case RET_OK:
                                // Each buffer is decoded in full and then cut to its reported
                                // length. For example, description "U1 " with length 3 and value
                                // "12.5V" with length 5 return "U1 12.5V". A reported length above
                                // 100 makes Substring throw, and the catch returns null.
                                string desc = Encoding.ASCII.GetString(dstDesc).Substring(0, dstLen);
                                string meas = Encoding.ASCII.GetString(dst);
                                meas = meas.Substring(0, len);
                                return desc + meas;

                            case RET_ERROR:
                                return null;
                            case RET_INVALID_HANDLE:
                                hSelectedDev = DEVICE_ID_NONE;
                                return null;
                        }
                        break;
                }
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Asks the library whether the bytes at address changed. Unlike the read and write
        /// methods, it has no try block, so exceptions from the native call reach the caller.
        /// </summary>
        public bool DataChanged(int address, ParamType type, int size)
        {
            if (forceUpdate)
            {
                return true;
            }

            byte len;
            // Strings use the caller's size, and every other type uses the parameter length. The
            // byte cast wraps sizes above 255, so 300 becomes 44.
            if (type == ParamType.KD_STRING)
            {
                len = (byte)size;
            }
            else
            {
                len = (byte)Param.GetParamLength(type);
            }

            // Return codes other than the three listed fall through to false.
            switch (MelvatecMod_DataChanged(hSelectedDev, (short)address, len))
            {
                case RET_OK:
                    return true;
                case RET_ERROR:
                    return false;
                case RET_INVALID_HANDLE:
                    hSelectedDev = DEVICE_ID_NONE;
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Reads the value bytes into the shared buffer. value stays 0 and the method returns false
        /// on any non-OK code or exception, and RET_INVALID_HANDLE also clears the selected device.
        /// </summary>
        public bool ReadValue(int address, ParamType type, out int value)
        {
            value = 0;

            byte len = (byte)Param.GetParamLength(type);
            if (data.Length < len)
            {
                data = new byte[len];
            }
            bool ret;

            try
            {
                switch (MelvatecMod_GetData(hSelectedDev, (short)address, len, data))
                {
                    case RET_OK:
                        ret = true;
                        break;
                    case RET_ERROR:
                        ret = false;
                        break;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = DEVICE_ID_NONE;
                        ret = false;
                        break;
                    default:
                        ret = false;
                        break;
                }
            }
            catch (Exception)
            {
                ret = false;
            }

            if (ret)
            {
                // because we are using little endian we don't need to swap the bytes
                for (int i = 0; i < len; i++)
                {
                    // data[i] is widened to int before the shift. For example, bytes 0x34 and 0x12
                    // give 0x1234. Widths under four bytes come out zero-extended, so a single
                    // 0xFF byte gives 255. For four bytes, a top byte of 0x80 or more gives a
                    // negative int.
                    value += (data[i] << (8 * i));
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same read and error handling as ReadValue, but the bytes are decoded as a
        /// single-precision float.
        /// </summary>
        public bool ReadValueFloat(int address, ParamType type, out float value)
        {
            value = 0.0f;

            byte len = (byte)Param.GetParamLength(type);
            if (data.Length < len)
            {
                data = new byte[len];
            }
            bool ret;

            try
            {
                switch (MelvatecMod_GetData(hSelectedDev, (short)address, len, data))
                {
                    case RET_OK:
                        ret = true;
                        break;
                    case RET_ERROR:
                        ret = false;
                        break;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = DEVICE_ID_NONE;
                        ret = false;
                        break;
                    default:
                        ret = false;
                        break;
                }
            }
            catch (Exception)
            {
                ret = false;
            }

            if (ret)
            {
                // because we are using little endian we don't need to swap the bytes
                byte[] tmp = new byte[len];
                // The first len bytes are copied into a fresh array so that leftover bytes from
                // earlier reads are not used. BitConverter.ToSingle needs at least four bytes from
                // index 0.
                Array.Copy(data, tmp, len);
                value = BitConverter.ToSingle(tmp, 0);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces the shared buffer with size + 1 bytes, so the extra slot can hold a terminating
        /// zero after the library writes size bytes.
        /// </summary>
        public bool ReadStringValue(int address, ParamType type, out string sValue, int size)
        {
            sValue = "";

            byte len = (byte)size;
            data = new byte[size + 1];
            bool ret;

            try
            {
                switch (MelvatecMod_GetData(hSelectedDev, (short)address, len, data))
                {
                    case RET_OK:
                        ret = true;
                        break;
                    case RET_ERROR:
                        ret = false;
                        break;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = DEVICE_ID_NONE;
                        ret = false;
                        break;
                    default:
                        ret = false;
                        break;
                }
            }
            catch (Exception)
            {
                ret = false;
            }

            if (ret)
            {
                data[size] = 0;
                // Encoding.ASCII decodes every byte, zeros included, so the text comes back at
                // size + 1 characters, and values shorter than size end in '\0' characters.
                sValue = Encoding.ASCII.GetString(data);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a trailing backslash unless the sub-directory text is empty.
        /// </summary>
        public string GetModuleDir()
        {
            string path = GetModulePath();
            if (path.Length == 0)
            {
                return path;
            }
            return path + "\\";
        }

        public string GetModuleInformation()
        {
            return deviceInfo.GetDesc();
        }

        public int GetSignature()
        {
            return deviceInfo.Signatur;
        }

        public string GetSignatureString()
        {
            // X8 gives eight uppercase hex digits and shows negative values in two's complement.
            // For example, 0x1A2B becomes "0x00001A2B".
            return "0x" + GetSignature().ToString("X8");
        }

        public string GetSerialNumber()
        {
            // The serial number as a decimal string.
            return "" + deviceInfo.serNu;
        }

        /// <summary>
        /// Calls Data.GetConfig first, then reads the parameter from the selected device. It
        /// returns an empty string for a null parameter or when the read fails.
        /// </summary>
        public string GetParamValue(Param param)
        {
            Data.GetConfig();

            if (param != null)
            {
                if (param.Type != ParamType.KD_STRING)
                {
                    int value;
                    // For example, a KD_INT read of 0xFFFF gives value 65535, and the narrowing
                    // below turns it into "-1".
                    if (ReadValue(param.Address, param.Type, out value))
                    {
                        // Signed widths keep their sign, as the parameter pages show them.
                        return (param.Type == ParamType.KD_CHAR ? (sbyte)value : param.Type == ParamType.KD_INT ? (short)value : value).ToString();
                    }
                }
                else
                {
                    string value;
                    if (ReadStringValue(param.Address, param.Type, out value, Convert.ToInt32(param.Size)))
                    {
                        return value;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Calls Data.GetConfig first. For non-string types, int.Parse throws on text that is not a
        /// number or does not fit in an int, and this method does not catch it.
        /// </summary>
        public void SendParamValue(Param param, string value)
        {
            Data.GetConfig();

            if (param != null)
            {
                if (param.Type != ParamType.KD_STRING)
                {
                    // The cast to uint keeps the two's-complement bits. So "-1" becomes
                    // 0xFFFFFFFF, and WriteValue sends 0xFF 0xFF for a two-byte parameter.
                    uint valueInt = (uint)int.Parse(value);
                    WriteValue(param.Address, param.Type, valueInt);
                }
                else
                {
                    // Written with the parameter's size, as the parameter page writes it, so a
                    // longer text is cut and ends in the terminating zero.
                    WriteStringValue(param.Address, param.Type, value, Convert.ToInt32(param.Size));
                }
            }
        }

        /// <summary>
        /// Overwrites deviceInfo with what the library reports for the handle. On RET_OK it passes
        /// the module name and signature text to ErrorHandler.ShowError. It then reads the
        /// configuration for that signature into a new configuration from Data, using Data's base
        /// configuration. On RET_ERROR it reports a signature error. RET_INVALID_HANDLE and other
        /// codes do nothing, and the selected handle is never changed here.
        /// </summary>
        public void ReadModuleData(int hDevice)
        {
            int signature;
            short ret = MelvatecMod_GetDevInfo(hDevice, ref deviceInfo);
            switch (ret)
            {
                case RET_OK:
                    signature = deviceInfo.Signatur;
                    ErrorHandler.ShowError("Tk:ElroRel:SIG", GetModuleName(), GetSignatureString());

                    ConfigIniReader mReader = new ConfigIniReader();
                    Data mData = Data.GetInstance();

                    // Read data from file and fill Param Objects for Param Controls
                    mReader.ReadFile(signature, Data.GetBaseConfig(), mData.CreateNewConfig());

                    break;
                case RET_ERROR:
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_SIG");
                    break;
            }
        }

        public string GetModulePath()
        {
            return deviceInfo.GetSubDir();
        }

        public string GetModuleName()
        {
            return deviceInfo.GetName();
        }

        /// <summary>
        /// Only the low 16 bits of the command are sent, so 0x10005 goes out as 0x0005. Exceptions
        /// and unlisted return codes give false.
        /// </summary>
        public bool SendCommand(uint command)
        {
            try
            {
                switch (MelvatecMod_Cmd(hSelectedDev, (ushort)command))
                {
                    case RET_OK:
                        return true;
                    case RET_ERROR:
                        return false;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = DEVICE_ID_NONE;
                        return false;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Checks only the stored handle. The library is not asked, so the result turns false only
        /// after some call gets RET_INVALID_HANDLE.
        /// </summary>
        public bool IsConnected()
        {
            return hSelectedDev != DEVICE_ID_NONE;
        }

        public int GetDeviceHandle(short index)
        {
            return MelvatecMod_GetDeviceHandle(index);
        }

        /// <summary>
        /// The handle and info are stored first because ReadModuleData refreshes that info and
        /// loads the matching configuration. The result is true for any non-zero handle, even if
        /// ReadModuleData failed, because it never changes hSelectedDev.
        /// </summary>
        public bool SetSelectedDevice(int handle, DEV_INFO_TYPE devInfo)
        {
            hSelectedDev = handle;
            deviceInfo = devInfo;
            ReadModuleData(handle);
            return hSelectedDev != DEVICE_ID_NONE;
        }

        /// <summary>
        /// Keeps a fixed-size array ordered by ascending intType. A new item takes the first empty
        /// slot, or goes in front of the first entry with a larger intType, with later entries
        /// shifted one place right and the last one dropped. An entry with an equal intType stays
        /// in front of the new item. If the array is full and no larger intType is found, the item
        /// is discarded.
        /// </summary>
        private void InsertDeviceItem(DeviceItem[] devices, DeviceItem device)
        {
            for (short i = 0; i < devices.Length; i++)
            {
                if (devices[i] == null)
                {
                    devices[i] = device;
                    return;
                }
                else if (devices[i].device.intType > device.device.intType)
                {
                    for (int k = devices.Length - 1; k > i; k--)
                    {
                        devices[k] = devices[k - 1];
                    }
                    devices[i] = device;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds one item per non-zero handle, from index 0 up to the count the library reports.
        /// The return code of MelvatecMod_GetDevInfo is ignored, so an item can hold an all-default
        /// info struct. A sortColumn with no matching case keeps library order. List.Sort is not
        /// stable, so items with equal keys may change places.
        /// </summary>
        public List<DeviceItem> ReadDeviceList(int sortColumn, bool sortOrder)
        {
            int maxNumDevs = MelvatecMod_GetNumberOfDevices();
            List<DeviceItem> devices = new List<DeviceItem>();

            for (short i = 0; i < maxNumDevs; i++)
            {
                int handle = MelvatecMod_GetDeviceHandle(i);
                if (handle != DEVICE_ID_NONE)
                {
                    // Each device's info is read into the item alone, so the selected device's
                    // info and its loaded configuration stay as they are.
                    DEV_INFO_TYPE info = new DEV_INFO_TYPE();
                    MelvatecMod_GetDevInfo(handle, ref info);
                    DeviceItem item = new DeviceItem();
                    item.handle = handle;
                    item.device = info;
                    devices.Add(item);
                }
            }

            if (devices.Count >= 2)
            {
                switch (sortColumn)
                {
                    case Types.SORT_INT: // Interface Type
                        if (sortOrder)
                        {
                            // true sorts ascending, and false swaps the arguments to sort
                            // descending. Each comparison asks the library for both interface
                            // names again.
                            devices.Sort((x, y) => GetIntTypeName(x.handle).CompareTo(GetIntTypeName(y.handle)));
                        }
                        else
                        {
                            devices.Sort((x, y) => GetIntTypeName(y.handle).CompareTo(GetIntTypeName(x.handle)));
                        }
                        break;
                    case Types.SORT_NAME: // Name
                        if (sortOrder)
                        {
                            devices.Sort((x, y) => x.device.GetName().CompareTo(y.device.GetName()));
                        }
                        else
                        {
                            devices.Sort((x, y) => y.device.GetName().CompareTo(x.device.GetName()));
                        }
                        break;
                    case Types.SORT_SIGNATUR: // Signature
                        if (sortOrder)
                        {
                            devices.Sort((x, y) => x.device.Signatur.CompareTo(y.device.Signatur));
                        }
                        else
                        {
                            devices.Sort((x, y) => y.device.Signatur.CompareTo(x.device.Signatur));
                        }
                        break;
                    case Types.SORT_SERNU: // Serial Number
                        if (sortOrder)
                        {
                            devices.Sort((x, y) => x.device.serNu.CompareTo(y.device.serNu));
                        }
                        else
                        {
                            devices.Sort((x, y) => y.device.serNu.CompareTo(x.device.serNu));
                        }
                        break;
                    case Types.SORT_SW: // SW Version
                        if (sortOrder)
                        {
                            devices.Sort((x, y) => x.device.SwVer.CompareTo(y.device.SwVer));
                        }
                        else
                        {
                            devices.Sort((x, y) => y.device.SwVer.CompareTo(x.device.SwVer));
                        }
                        break;
                    case Types.SORT_HW: // HW Version
                        if (sortOrder)
                        {
                            devices.Sort((x, y) => x.device.HwVer.CompareTo(y.device.HwVer));
                        }
                        else
                        {
                            devices.Sort((x, y) => y.device.HwVer.CompareTo(x.device.HwVer));
                        }
                        break;
                    case Types.SORT_CANID: // CAN ID
                        if (sortOrder)
                        {
                            devices.Sort((x, y) => x.device.canId.CompareTo(y.device.canId));
                        }
                        else
                        {
                            devices.Sort((x, y) => y.device.canId.CompareTo(x.device.canId));
                        }
                        break;
                    case Types.SORT_COMMENT: // Comment
                        if (sortOrder)
                        {
                            devices.Sort((x, y) => x.device.GetComment().CompareTo(y.device.GetComment()));
                        }
                        else
                        {
                            devices.Sort((x, y) => y.device.GetComment().CompareTo(x.device.GetComment()));
                        }
                        break;
                    case Types.SORT_STATUS: // Module Mode
                        if (sortOrder)
                        {
                            // Sorts by the mode text, not the mode number, so "Boot" comes before
                            // "Check", which comes before "Erasing".
                            devices.Sort((x, y) => GetModeString(x.device.DevMode).CompareTo(GetModeString(y.device.DevMode)));
                        }
                        else
                        {
                            devices.Sort((x, y) => GetModeString(y.device.DevMode).CompareTo(GetModeString(x.device.DevMode)));
                        }
                        break;
                    default:
                        break;
                }
            }

            return devices;
        }

        /// <summary>
        /// Any non-zero answer from the library counts as a change.
        /// </summary>
        public bool DeviceListChanged()
        {
            return MelvatecMod_DeviceListChanged() != DEVICE_ID_NONE;
        }

        public bool LoadFirmware(int hDev, string filename)
        {
            // Encoding.ASCII turns characters outside ASCII into '?', so a path that contains them
            // reaches the library changed. The added "\0" ends the name for the native side.
            byte[] file = Encoding.ASCII.GetBytes(filename + "\0");
            return MelvatecMod_LoadFirmware(hDev, file) == RET_OK;
        }

        public bool InitBootMode(int hDev)
        {
            return MelvatecMod_InitBootMode(hDev) == RET_OK;
        }

        public bool ExitBootMode(int hDev)
        {
            return MelvatecMod_ExitBootMode(hDev) == RET_OK;
        }

        /// <summary>
        /// Decodes the whole 256-byte buffer, so the name comes back followed by '\0' characters.
        /// An empty string means the library did not return RET_OK.
        /// </summary>
        public string GetIntTypeName(int hDev)
        {
            byte[] intName = new byte[256];
            if (MelvatecMod_GetInterfaceName(hDev, intName) == RET_OK)
            {
                return Encoding.ASCII.GetString(intName);
            }
            return "";
        }

        /// <summary>
        /// Works on the given handle, not the selected one, and reads only status index 0. An
        /// invalid handle here leaves the selection unchanged and just gives an empty string.
        /// </summary>
        public string GetDevStatusStr(int hDev)
        {
            byte[] dst = new byte[100];
            short dstLen = 100;
            short maxLen = 100;
            string result = "";

            try
            {
                switch (MelvatecMod_GetDevStatusStr(hDev, 0, dst, ref dstLen, maxLen))
                {
                    case RET_OK:
                        // The decoded text is cut to the length the library reports. A length
                        // above the buffer makes Substring throw, and the catch returns an empty
                        // string.
                        result = Encoding.ASCII.GetString(dst).Substring(0, dstLen);
                        break;
                    case RET_ERROR:
                        break;
                    case RET_INVALID_HANDLE:
                        break;
                }
            }
            catch (Exception)
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Passes the library's return code through unchanged, with no error handling.
        /// </summary>
        public short GetDescData(int hDev, uint options, string path, string fileName)
        {
            return MelvatecMod_GetDescData(hDev, options, path, fileName);
        }

        public unsafe short GetDescTransferStatus(int hDev, int* plDestDone_)
        {
            return MelvatecMod_GetDescTransferStatus(hDev, plDestDone_);
        }

        /// <summary>
        /// Sequential layout with the count first, followed by 64 device records inline, matching
        /// the buffer the native DetectDevices fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CanDevices
        {
            public int DevCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public CanDevice[] DevArr;
        }

        [StructLayout(LayoutKind.Sequential)]
        public unsafe partial struct CanDevice
        {
            public fixed byte Name[32];

            public int HwType;
            public int HwIndex;

            public int ChCount;
            public fixed uint BusType[64];
            public uint SerialNumber;
        }

        /// <summary>
        /// The return code of MelvatecMod_DetectDevices is only printed. The list holds the first
        /// DevCount records whatever that code is, and one console line is written for each channel
        /// of each device.
        /// </summary>
        public List<CanDevice> DetectDevices()
        {
            CanDevices devs = new CanDevices();
            List<CanDevice> list = new List<CanDevice>();

            int ret = MelvatecMod_DetectDevices(ref devs);

            for (int i = 0; i < devs.DevCount; i++)
            {
                CanDevice devInfo = devs.DevArr[i];

                for (int j = 0; j < devInfo.ChCount; j++)
                {
                    Console.WriteLine($"name: {devInfo.GetName()}, bus type: {devInfo.GetBusType(j)}, hwIndex: {devInfo.HwIndex}, hwType: {devInfo.HwType}, serialNumber: {devInfo.SerialNumber}");
                }
                list.Add(devInfo);
            }

            Console.WriteLine($"detect ret: {ret}");

            return list;
        }

    }



}
