using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ElroRel
{
    // Declaration of the wrapper class of the MELVATEC module interface DLL for C# based applications.

    public class MelvatecModInt
    {

        
        // Note: The typing with unit or byte in C++ DLL does not match the typing C# realizes.
        // Therefore the interface is declared with short for all unit and byte signed types.
        // The same with to int and int. For addresses you can use either, because the address
        // is handed over by reference and not by value. The typing does not harm in this case.        
        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_Init([MarshalAs(UnmanagedType.LPStr)]string path);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_Exit();

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_DeviceListChanged();

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_GetNumberOfDevices();

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MelvatecMod_GetDeviceHandle(short DevInd);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_GetDevInfo(int hDev, ref DEV_INFO_TYPE pDi);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_DataChanged(int hDev, short Addr, short iLen);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_GetData(int hDev, short Addr, short iLen, [MarshalAs(UnmanagedType.LPArray)] byte[] pDst);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_WriteData(int hDev, short Addr, short iLen, [MarshalAs(UnmanagedType.LPArray)] byte[] pSrc);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_Cmd(int hDev, ushort Cmd);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_GetDevStatusStr(int hDev, short Ind_, [MarshalAs(UnmanagedType.LPArray)] byte[] pDst, ref short pDstLen, short DstMaxLen);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_GetMeasDataStr(int hDev, short Ind_, [MarshalAs(UnmanagedType.LPArray)] byte[] Dst, ref short DstLen, short DstMaxLen);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_GetMeasDescStr(int hDev, short Ind_, [MarshalAs(UnmanagedType.LPArray)] byte[] Dst, ref short DstLen, short DstMaxLen);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_GetInterfaceName(int hDev, [MarshalAs(UnmanagedType.LPArray)] byte[] intName);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_InitBootMode(int hDev);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_ExitBootMode(int hDev);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_LoadFirmware(int hDev, [MarshalAs(UnmanagedType.LPArray)] byte[] szHexFile_);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_ReadDevice(int hDev, [MarshalAs(UnmanagedType.LPArray)] byte[] szHexFile_, short iReadType);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_ClearDevice(int hDev, [MarshalAs(UnmanagedType.LPArray)] byte[] szHexFile_);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MelvatecMod_GetLoadFirmwareStatus(int hDev, ref short CurrAdr, ref short percentage);

        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MelvatecMod_GetLastLoadFirmwareResult(int hDev);

        // TK32 only
        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern short MelvatecMod_GetDescData(int hDev,
                                                        uint options, // bit mask for mixed ASCII/binary transmit on RS232/CAN
                                                        [MarshalAs(UnmanagedType.LPStr)]string path, // subdir within module directory
                                                        [MarshalAs(UnmanagedType.LPStr)]string fileName
                                                        );

        // TK32 only
        [DllImport("MelvatecModInt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern short MelvatecMod_GetDescTransferStatus(int hDev,
                                                    int* plDestDone_
                                                    );

        /// <summary>
        /// The field order and sizes must match the native structure, because it is filled by
        /// reference. The fixed buffers are stored inline in the struct.
        /// </summary>
        public struct DEV_INFO_TYPE
        {
            public short intType;
            public short DevMode; // operation mode: MELVATEC_DEV_MODE_NORMAL, ...;
            public short PicId;
            public short DataSize;
            public int Signatur;
            public short SwVer;
            public short HwVer;
            public int serNu;
            public int canId;
            private unsafe fixed byte Comment[128];
            private unsafe fixed byte DevSubDir[128];  // e.g. 053\\V01.08
            private unsafe fixed byte DevName[256];    // e.g. SP: FV as received from DB module
            private unsafe fixed byte DevDesc[512];    // e.g. SP/NI MeMo, MLB, FV/AIS
        }


        // copy from MelvatecModInt.h
        public enum MELVATEC_MOD_DEV_MODE_TYPE
        {
            MELVATEC_DEV_MODE_NORMAL = 0,
            MELVATEC_DEV_MODE_BOOT = 1,
            MELVATEC_DEV_MODE_ERASING = 2,
            MELVATEC_DEV_MODE_FLASHING = 3,
            MELVATEC_DEV_MODE_SWITCH_TO_NORMAL = 4,
            MELVATEC_DEV_MODE_CHECK = 5,
            MELVATEC_DEV_MODE_UNKNOWN = 6    // some error occured, e.g. RS232 noise
        };

        private const string DllFilePath = "MelvatecModInt.dll";

        public const short RET_ERROR = 0;
        public const short RET_OK = 1;
        public const short RET_INVALID_HANDLE = 2;
        public const short RET_INVALID_PARAMETER = 3;

        // return values for MelvatecMod_GetDescTransferStatus
        public const short RET_DBC_ERR_FILE_WRITE = -1;
        public const short RET_DBC_ERR_MOD_TRANSFER = -2;

        public const int DEVICE_ID_NONE = 0;
        /// <summary>
        /// The device id sits in the upper byte of a 16-bit value; compare masked ids with the
        /// DEVICE_ID constants.
        /// </summary>
        public const int DEVICE_ID_MASK = 0xFF00;
        public const int DEVICE_ID_FUSE = 0x0A00;
        public const int DEVICE_ID_SC = 0x0E00;
        public const int DEVICE_ID_MC2 = 0x1000;

        private bool forceUpdate;

        // buffer as big as the biggest of all simple types KD_INT, KD_FLOAT, KD_LONG
        private byte[] data;

        private int hSelectedDev;
        private bool sendEnabled;
        private DEV_INFO_TYPE deviceInfo;

        public static MelvatecModInt instance;
        
        private MelvatecModInt()
        {
            forceUpdate = false;
            hSelectedDev = 0;
            deviceInfo = new DEV_INFO_TYPE();
            data = new byte[64];
        }
        public bool ForceUpdate
        {
            get { return forceUpdate; }
            set { forceUpdate = value; }
        }

        public bool SendEnabled
        {
            get { return sendEnabled; }
            set { sendEnabled = value; }
        }

        /// <summary>
        /// Creates the shared instance on first use; this check is not guarded against concurrent
        /// callers.
        /// </summary>
        public static MelvatecModInt GetInstance()
        {
            if (instance == null)
            {
                instance = new MelvatecModInt();
            }

            return instance;
        }

        // Init Ixdato Interface
        public bool Init(string path)
        {
            bool ret = false;
            
            try
            {
                // Any non-zero result, not only RET_OK, counts as success, and an exception from
                // loading or calling the library gives false.
                ret = (MelvatecMod_Init(path) != 0);
            }
            catch(Exception e) {
                return false;
            }

            return ret;
        }

        // Init Ixdato Interface
        public short Init2(string path)
        {
            return MelvatecMod_Init(path);
        }

        // Free Ixdato Interface
        public int Exit()
        {
            return MelvatecMod_Exit();
        }

        /// <summary>
        /// 0 is RS232 and 1 is CAN; any other value gives "".
        /// </summary>
        public string GetIntTypeString(int intType)
        {
            switch (intType)
            {
                case 0: return "RS232";
                case 1: return "CAN";
            }

            return "";
        }

        public string GetModeString(int deviceMode)
        {
            switch (deviceMode)
            {
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_NORMAL:	return "Normal";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_BOOT: 	return "Boot";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_CHECK:	    return "Check";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_ERASING:	return "Erasing";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_FLASHING:	return "Flashing";
                case (int)MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_SWITCH_TO_NORMAL: return "Switch Normal";

            }
            return "Unknown";
        }

        /// <summary>
        /// Stores the value little-endian in as many bytes as the parameter type needs; 0x1234 with
        /// a 2-byte type becomes data[0] = 0x34, data[1] = 0x12. Higher bytes than the length are
        /// dropped.
        /// </summary>
        public void WriteValue(short address, ParamType type, uint value)
        {
            short length = (short)Param.GetParamLength(type);

            for (int i = 0; i < length; i++)
            {
                data[i] = (byte)value;

                // shift to next byte
                value >>= 8;
            }

            try
            {
                // An invalid handle clears the selected device, so IsConnected reports false from
                // then on; every non-OK result and any exception end in the write error message.
                switch (MelvatecMod_WriteData(hSelectedDev, address, length, data))
                {
                    case RET_OK: 
                        return;

                    case RET_INVALID_HANDLE:
                        hSelectedDev = 0;
                        break;
                }
            }
            catch (Exception ex){

            }

            ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
        }

        public void WriteValueFloat(short address, ParamType type, float value)
        {
            short length = (short)Param.GetParamLength(type);

            // Replaces the shared buffer with the 4 IEEE bytes of the float; only the first length
            // bytes of it are sent.
            data = BitConverter.GetBytes(value);

            try
            {
                switch (MelvatecMod_WriteData(hSelectedDev, address, length, data))
                {
                    case RET_OK:
                        return;

                    case RET_INVALID_HANDLE:
                        hSelectedDev = 0;
                        break;
                }
            }
            catch (Exception ex)
            {

            }

            ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
        }

        /// <summary>
        /// Sends exactly size bytes, and the last one is always forced to 0. A longer value is cut:
        /// "ABCDE" with size 4 goes out as 'A','B','C',0. A shorter one is zero-padded: "AB" with
        /// size 4 becomes 'A','B',0,0.
        /// </summary>
        public void WriteStringValue(short address, ParamType type, string value, int size)
        {
            short length = (short)size;
            char[] array = value.ToCharArray();
            // Characters are narrowed to their low byte, so only ASCII text survives unchanged.
            data = new byte[size];

            if (array.Length > data.Length)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = (byte)array[i];
                }
            }
            else
            {
                for (int i = 0; i < array.Length; i++)
                {
                    data[i] = (byte)array[i];
                }
            }
            data[size - 1] = 0;


            try
            {
                switch (MelvatecMod_WriteData(hSelectedDev, address, length, data))
                {
                    case RET_OK:
                        return;

                    case RET_INVALID_HANDLE:
                        hSelectedDev = 0;
                        break;
                }
            }
            catch (Exception ex)
            {

            }

            ErrorHandler.ShowError("Tk:ElroRel:ERR_WRITE");
        }

        /// <summary>
        /// Returns the measurement description followed by the measurement text for one channel, or
        /// null on any failure. Any description result other than error or invalid handle,
        /// including OK, goes on to read the data.
        /// </summary>
        public string ReadMeasurement(int channel)
        {
            byte[] measdata = new byte[100];
            byte[] unitData = new byte[100];

            short measlen = 100;
            short unitlen = 100;
            short max = 100;

            short ret;

            try
            {
                // The description's length comes back in measlen and is used to cut unitData; the
                // data's length comes back in unitlen and is used to cut measdata.
                ret = MelvatecMod_GetMeasDescStr(hSelectedDev, (short)channel, unitData, ref measlen, max);

                switch (ret)
                {
                    // OK
                    case RET_OK:
                    default:
                        {
                            ret = MelvatecMod_GetMeasDataStr(hSelectedDev, (short)channel, measdata, ref unitlen, max);
                            switch (ret)
                            {
                                // OK
                                case RET_OK:
                                    {
                                        string unitDesc = Encoding.ASCII.GetString(unitData).Substring(0, measlen);
                                        String meas = Encoding.ASCII.GetString(measdata);
                                        meas = meas.Substring(0, unitlen);

                                        return unitDesc + meas;
                                    }

                                // Error
                                case RET_ERROR:
                                    {
                                        return null;
                                    }

                                //invalid handle
                                case RET_INVALID_HANDLE:
                                    {
                                        hSelectedDev = 0;
                                        return null;
                                    }
                            }

                            return null;

                        }

                    // Error
                    case RET_ERROR:
                        {
                            return null;
                        }

                    //invalid handle
                    case RET_INVALID_HANDLE:
                        {
                            hSelectedDev = 0;
                            return null;
                        }
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// With ForceUpdate set, every parameter counts as changed without asking the module.
        /// Lengths are cast to byte, so they must stay within 0..255; a size of 300 would be sent
        /// as 44.
        /// </summary>
        public bool DataChanged(int address, ParamType type, int size)
        {
            if (forceUpdate)
            {
                return true;
            }

            byte length;
            if (type == ParamType.KD_STRING)
            {
                length = (byte)size;
            }
            else
            {
                length = (byte)Param.GetParamLength(type);
            }

            switch (MelvatecMod_DataChanged(hSelectedDev, (short)address, length))
            {
                case RET_OK: 
                    return true;

                case RET_INVALID_HANDLE:
                    hSelectedDev = 0;
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Decodes little-endian without sign extension: a 2-byte 0xFFFF reads as 65535, and a
        /// 4-byte value at or above 0x80000000 comes out negative. For KD_FLOAT the raw bit pattern
        /// is returned, not the number; ReadValueFloat decodes it.
        /// </summary>
        public bool ReadValue(int address, ParamType type, out int value)
        {
            value = 0;

            byte length = (byte)Param.GetParamLength(type);
            bool ret=false;
            try
            {
                // Reads into the shared buffer, which must hold at least length bytes. Its size
                // depends on the last write or string read.
                switch (MelvatecMod_GetData(hSelectedDev, (short)address, length, data))
                {
                    case RET_OK: ret = true;
                        break;

                    case RET_ERROR: 
                        ret= false;
                        break;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = 0;
                        ret = false;
                        break;
                }
            }
            catch (Exception ex)
            {

            }

            if (ret)
            {
                switch (type)
                {
                    case ParamType.KD_CHAR:
                        value = data[0];
                        break;

                    case ParamType.KD_INT:
                        value = data[0] + (data[1] << 8);
                        break;

                    case ParamType.KD_LONG:
                        value = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
                        break;


                    case ParamType.KD_UCHAR:
                        value = data[0];
                        break;

                    case ParamType.KD_UINT:
                        value = data[0] + (data[1] << 8);
                        break;

                    case ParamType.KD_FLOAT:
                        value = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
                        break;

                    case ParamType.KD_ULONG:
                        value = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
                        break;
                }
                return true;
            }

            return false;
        }

        public bool ReadValueFloat(int address, ParamType type, out float value)
        {
            value = (float)0;

            byte length = (byte)Param.GetParamLength(type);
            bool ret=false;
            try
            {
                switch (MelvatecMod_GetData(hSelectedDev, (short)address, length, data))
                {
                    case RET_OK: ret = true;
                        break;

                    case RET_ERROR:
                        ret= false;
                        break;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = 0;
                        ret = false;
                        break;
                }
            }
            catch (Exception ex)
            {

            }

            if (ret)
            {
                // Interprets the first four bytes as a float in machine byte order.
                value = BitConverter.ToSingle(data, 0);
                       
                return true;
                
            }

            return false;
        }

        public bool ReadStringValue(int address, ParamType type, out string sValue, int size)
        {
            sValue = "";

            // One extra byte is kept beyond the requested size so a terminating 0 can always be
            // placed at data[size].
            data = new byte[size+1];
            byte length = (byte)size;

            bool ret=false;
            try
            {
                switch (MelvatecMod_GetData(hSelectedDev, (short)address, length, data))
                {
                    case RET_OK: ret= true;
                        break;
                    case RET_ERROR:
                        ret= false;
                        break;
                    case RET_INVALID_HANDLE:
                        hSelectedDev = 0;
                        ret= false;
                        break;
                }
            }
                catch (Exception ex)
            {

            }

            if (ret)
            {
                data[size] = 0;
                sValue = Encoding.ASCII.GetString(data);
                return true;
            }

            return false;
         }

        // returns the 'module dir' (main dir relative toolbox path) concatenated with a "\\" backslash
        public string GetModuleDir()
        {
            // An empty module path stays empty, so callers never get a lone "\\".
            String dirPath = GetModulePath();

            if (dirPath.Length == 0)
            {
                return dirPath;
            }

            return dirPath + "\\";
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
            // Eight hex digits, zero-padded: 0xA01 becomes "0x00000A01".
            return "0x" + (GetSignature().ToString("X8"));
        }

        public string GetSerialNumber()
        {
            return deviceInfo.serNu.ToString();
        }

        /// <summary>
        /// Returns the parameter as text, or "" when param is null or the read fails.
        /// </summary>
        public string GetParamValue(Param param)
        {
	        Data data = Data.GetConfig();

	        if (param != null)
	        {
		        if (param.Type != ParamType.KD_STRING)
		        {
			        // standard type
			        int value;
			        if (ReadValue(param.Address, param.Type, out value)) {
                        return value.ToString();
                    }
		        }
		        else
		        {
			        // KD_STRING
			        string value;
                    if (ReadStringValue(param.Address, param.Type, out value, Convert.ToInt32(param.Size))) {
                        return value;
                    }              
		        }
	        }

	        return "";
        }

        /// <summary>
        /// Numeric values go out as unsigned. A leading '-' is silently ignored, and text that
        /// uint.Parse cannot read throws from here to the caller.
        /// </summary>
        public void SendParamValue(Param param, string value)
        {
            Data data = Data.GetConfig();

	        if (param != null) 
	        {
		        if (param.Type != ParamType.KD_STRING)
		        {
			        // standard type
			        if (value.StartsWith("-", StringComparison.Ordinal))
			        {
				        // negative value not allowed
				        return;
			        }

			        uint val = uint.Parse(value);
			        WriteValue(param.Address, param.Type, val);
		        }
		        else
		        {
			        // KD_STRING
			        WriteStringValue(param.Address, param.Type,  value, value.Length + 1);
		        }
	        }
        }

        /// <summary>
        /// Refreshes deviceInfo from the module. On success it loads the configuration matching the
        /// module's signature into a new config. Any other result than OK or error leaves it
        /// without a message.
        /// </summary>
        public void ReadModuleData(int hDevice)
        {
            int Signatur;
            short ret = MelvatecMod_GetDevInfo(hDevice, ref deviceInfo);

            // get sig from module and write read parameters to config file
            switch (ret)
            {
                case RET_ERROR:
                    {
                        ErrorHandler.ShowError("Tk:ElroRel:ERR_SIG");
                        return;
                    }
                
                case RET_OK:
                    {
                        Signatur = deviceInfo.Signatur;
                        ErrorHandler.ShowError("Tk:ElroRel:SIG", GetModuleName(), GetSignatureString());

                        ConfigIniReader reader = new ConfigIniReader();
				        Data data = Data.GetInstance();
                        reader.ReadFile(Signatur, Data.GetBaseConfig(), data.CreateNewConfig());
                        break;
                    }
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
                        hSelectedDev = 0;
                        return false;
                }
            }
            catch (Exception x)
            {

            }

            return false;
        }

        public bool IsConnected()
        {
            // A handle of 0 stands for no device and is also what an invalid-handle result resets
            // it to.
            return hSelectedDev != 0;
        }

        public int GetDeviceHandle(short index)
        {
            return MelvatecMod_GetDeviceHandle(index);
        }

        /// <summary>
        /// The passed device info is kept only if GetDevInfo fails; on success it is overwritten by
        /// the module's own data. The result depends only on the handle being non-zero.
        /// </summary>
        public bool SetSelectedDevice(int handle, DEV_INFO_TYPE devInfo)
        {
            this.hSelectedDev = handle;
            
            this.deviceInfo = devInfo;

            ReadModuleData(handle);
            return this.hSelectedDev != 0;
        }

        /// <summary>
        /// Keeps the array sorted ascending by interface type and fills the first free slot.
        /// Inserting in the middle shifts later items right, and the last item falls off when the
        /// array is full. An item belonging after every entry of a full array is not inserted.
        /// </summary>
        private void InsertDeviceItem(DeviceItem[] devices, DeviceItem device)
        {
            for (short i = 0; i < devices.Length; i++)
            {
                // insert
                if (devices[i] == null)
                {
                    devices[i] = device;
                    return;
                }

                // sorted by type (ascending)
                if (devices[i].device.intType > device.device.intType) // shift the rest
                {
                    for (int j = devices.Length - 1; j > i; j--)
                    {
                        devices[j] = devices[j - 1];
                    }

                    devices[i] = device;
                    return;
                }
            }
        }

        
        /// <summary>
        /// Builds the list in the library's device order, then sorts it. Column 1 sorts by
        /// interface name, 2 by name, 3 by signature, 4 by serial number, 5 by software version, 6
        /// by hardware version, 7 by CAN id, 8 by comment and 9 by mode text. Any other column
        /// keeps the library's order. sortOrder true sorts ascending.
        /// </summary>
        public List<DeviceItem> ReadDeviceList(int sortColumn, bool sortOrder)
        {
	        int deviceCount = MelvatecMod_GetNumberOfDevices();
	        List<DeviceItem> list = new List<DeviceItem>();

	        short d;
            for (d = 0; d < deviceCount; d++)
            {
                int hDev = MelvatecMod_GetDeviceHandle(d);
                // A handle of 0 means no device, so that index is skipped.
                if (hDev != 0)
                {
                    // Reading the module data also loads each module's configuration and shows its
                    // signature message. It leaves the last listed device's info in deviceInfo.
                    ReadModuleData(hDev);

                    DeviceItem dev = new DeviceItem();
                    dev.handle = hDev;
                    // A struct assignment copies the info, so each item keeps its own snapshot
                    // even though deviceInfo is reused.
                    dev.device = deviceInfo;

                    list.Add(dev);
                }
            }

            //sortiere die MELVATEC-Geräte
            if (list.Count >= 2)
            {
                switch (sortColumn)
                { 
                    case 1: if(sortOrder){ 
                                list.Sort((x, y)=>(GetIntTypeName(x.handle).CompareTo(GetIntTypeName(y.handle)))); 
                            }else{
                                list.Sort((x, y)=>(GetIntTypeName(y.handle).CompareTo(GetIntTypeName(x.handle))));
                            }break;
                    case 2: if (sortOrder) { 
                                list.Sort((x, y)=>(x.device.GetName().CompareTo(y.device.GetName()))); 
                            }else{ 
                                list.Sort((x, y)=>(y.device.GetName().CompareTo(x.device.GetName())));
                            }break;
                    case 3: if (sortOrder) { 
                                list.Sort((x, y)=>(x.device.Signatur.CompareTo(y.device.Signatur)));
                            }else{
                                list.Sort((x, y)=>(y.device.Signatur.CompareTo(x.device.Signatur)));
                            }break;
                    case 4: if (sortOrder) {  
                                list.Sort((x, y)=>(x.device.serNu.CompareTo(y.device.serNu))); 
                            }else{ 
                                list.Sort((x, y)=>(y.device.serNu.CompareTo(x.device.serNu)));
                            }break;
                    case 5: if (sortOrder) { 
                                list.Sort((x, y)=>(x.device.SwVer.CompareTo(y.device.SwVer))); 
                            }else{ 
                                list.Sort((x, y)=>(y.device.SwVer.CompareTo(x.device.SwVer)));
                            }break;
                    case 6: if (sortOrder) { 
                                list.Sort((x, y)=>(x.device.HwVer.CompareTo(y.device.HwVer))); 
                            }else{ 
                                list.Sort((x, y)=>(y.device.HwVer.CompareTo(x.device.HwVer)));
                            }break;
                    case 7: if (sortOrder) { 
                                list.Sort((x, y)=>(x.device.canId.CompareTo(y.device.canId)));
                            }else{
                                list.Sort((x, y)=>(y.device.canId.CompareTo(x.device.canId)));
                            }break;
                    case 8: if (sortOrder) { 
                                list.Sort((x, y)=>(x.device.GetComment().CompareTo(y.device.GetComment()))); 
                            }else{ 
                                list.Sort((x, y)=>(y.device.GetComment().CompareTo(x.device.GetComment())));
                            }break;
                    case 9: if (sortOrder) { 
                                list.Sort((x, y)=>(GetModeString(x.device.DevMode).CompareTo(GetModeString(y.device.DevMode)))); 
                            }else{
                                list.Sort((x, y)=>(GetModeString(y.device.DevMode).CompareTo(GetModeString(x.device.DevMode))));
                            }break;
                }
            }
            
	        return list;
        }

        public bool DeviceListChanged()
        {
            return (MelvatecMod_DeviceListChanged() != 0);
        }

        public bool LoadFirmware(int hDev, string filename)
        {
            // The path is passed as ASCII bytes with no terminating 0 appended.
            byte[] ba =  Encoding.ASCII.GetBytes(filename);
            return (MelvatecMod_LoadFirmware(hDev, ba) == RET_OK);
        }

        // tk32 only
        public bool InitBootMode(int hDev)
        {
            return (MelvatecMod_InitBootMode(hDev) == RET_OK);
        }

        public bool ExitBootMode(int hDev)
        {
            return (MelvatecMod_ExitBootMode(hDev) == RET_OK);
        }

        public string GetIntTypeName(int hDev)
        {
            byte[] ba = new byte[256];

            // The name is decoded across the whole 256-byte buffer.
            if (MelvatecMod_GetInterfaceName(hDev, ba) == RET_OK)
                return Encoding.ASCII.GetString(ba);

            return "";
        }

        public string GetDevStatusStr(int hDev)
        {
            byte[] baMeasDataStr = new byte[100];
            short iLen = 100;
            short maxLen = 100;
            string x = "";

            try
            {
                switch (MelvatecMod_GetDevStatusStr(hDev, 0, baMeasDataStr, ref iLen, maxLen))
                {
                    case RET_OK:
                        // Only the first iLen characters reported back by the library are kept;
                        // any failure or exception gives "".
                        x = Encoding.ASCII.GetString(baMeasDataStr).Substring(0, iLen);
                        break;
                    case RET_ERROR:
                        break;
                    case RET_INVALID_HANDLE:
                        break;
                }
            }
            catch (Exception ex)
            {
                x = "";
            }

            return x;
        }

        public short GetDescData(int hDev, uint options, string path, string fileName)
        {
            return MelvatecMod_GetDescData(hDev, options, path, fileName);
        }

        unsafe public short GetDescTransferStatus(int hDev, int* plDestDone_)
        {
            return MelvatecMod_GetDescTransferStatus(hDev, plDestDone_);
        }
    }
}
