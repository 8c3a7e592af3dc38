/*
 * Holds the tool's process-wide settings in static fields (merge input paths, DFU type and target
 * files, crypto flags and key bytes, and the flash layout) and keeps them in hextool.ini in the
 * current working directory. InitConfig reads each ini section into the statics, falling back to
 * built-in values entry by entry. SaveConfig writes the same sections back. The two SetAddress
 * overloads overwrite the layout fields from decoded firmware info or from a firmware ID. Because
 * all the state is static, whichever of InitConfig, SetAddress or the constructor runs last
 * decides the values it touches.
 */
using System;
using System.IO;
using HexTools.Utilities;

namespace HexTools.DFU
{
    /// <summary>
    /// hextool.ini
    /// 工具的配置文件，包括开发者配置和客户配置
    /// </summary>
	class DfuConfig
	{
        #region define
        /// <summary>
        /// Section and key names in hextool.ini. InitConfig and SaveConfig share these constants,
        /// so changing one moves both the read and the write, and entries already stored under the
        /// old name are no longer found.
        /// </summary>
        const string ToolSection = "Tool";
        const string ToolType = "Prod";

        const string MergeSection = "MergeTool";
        const string MergeAppFilePath = "AppFilePath";
        const string MergeSdFilePath = "SdFilePath";
        const string MergeBlFilePath  = "BlFilePath";
        const string MergeCfFilePath = "CfFilePath";
        const string MergeHasCfFile = "CfFileUsed";

        const string UpdateSection = "UPDATE";
        const string UpdateDFUType = "DFUType";
        const string UpdateTargetFile0 = "TargetFile0";
        const string UpdateTargetFile1 = "TargetFile1";

        const string AddrSection = "SECTION LIMIT";
        const string ConfSdStart = "SdStartAddress";
        const string ConfSdSize = "SdMaxSize";
        const string ConfAppStart = "AppStartAddres";
        const string ConfAppMaxSize = "AppMaxSize";
        const string ConfBlStart = "BlStartAddress";
        const string ConfBlMaxSize = "BlMaxSize";

        const string ConfSection = "CRYPTO";
        const string ConfHasAesCrypto = "AESCryptoUsed";
        const string ConfHasEccdsa = "ECCDSASignUsed";
        const string ConfAESKey = "AES128Key";
        const string ConfAESIV = "AES128IV";
        const string ConfECCPrivKey = "ECCDSA Key";

        /// <summary>
        /// Required byte lengths of the key arrays. InitConfig accepts an ini value only when its
        /// length matches exactly, and the constructor copies exactly this many bytes.
        /// </summary>
        const int AESKEY_Length = 16;
        const int AESIV_Length = 16;
        const int uECCPrivKey_Length = 32;
        #endregion

        #region Dev_config
        /// <summary>
        /// Read from the Tool section, where any value above zero counts as true. SaveConfig writes
        /// it back as 1 or 0.
        /// </summary>
        public static bool ToProExe=false;
        #endregion

        #region Setting parameter
        /// <summary>
        /// Merge input paths. InitConfig replaces them with whatever ReadIniData returns whenever
        /// the ini file exists.
        /// </summary>
        public static string AppFilePath = string.Empty;
        public static string SdFilePath = string.Empty;
        public static string BlFilePath = string.Empty;
        public static bool hasCfgFile = false;
        public static string CfgFilePath = string.Empty;
        #endregion

        #region DFU Settings
        /// <summary>
        /// Parsed by member name from the UPDATE section. SaveConfig writes dfuType.ToString(), so
        /// the enum name is the stored form.
        /// </summary>
        public static DFUType dfuType = DFUType.Application;
        /// <summary>
        /// if Dfu type is Bootloader, targetFile[0] is bootloader file, targetFile[1] is sofdevice file.
        /// </summary>
        public static string[] targetFile = new string[2];

        /// <summary>
        /// Flash layout defaults. Static initializers run in textual order, so ApplMaxSize sees the
        /// values above: (0xE0000 - 0x26000) / 2 = 0xBA000 / 2 = 0x5D000. SetAddress and InitConfig
        /// may later overwrite any of these.
        /// </summary>
        public static uint SdStartAddress = 0x00000;
        public static uint SdMaxSize = 0x26000;
        public static uint ApplStartAddress = 0x26000;
        public static uint BlStartAddress = 0xE0000;
        public static uint BlMaxSize = 0xF000;
        /// <summary>
        /// DFUSettingAddress and FactoryConfigAddress are set only by SetAddress. InitConfig does
        /// not read them and SaveConfig does not write them.
        /// </summary>
        public static uint DFUSettingAddress = 0xFF000;
        public static uint ApplMaxSize = (BlStartAddress - SdMaxSize) / 2;
        public static uint FactoryConfigAddress = 0xF2000;

        /// <summary>
        /// Returns true and sets every layout field when the info carries its own layout
        /// (SettingVersion 2) or when its SD_FWID is one of the listed cases. Otherwise it returns
        /// false and leaves all fields unchanged. Info decoded without the extended block has
        /// SettingVersion 0, and the field constructor of AppFwInfo_t sets 1, so both reach the
        /// switch.
        /// </summary>
        public static bool SetAddress(AppFwInfo_t appinfo)
        {
            // Copies the decoded addresses and sizes unchanged. In this branch ApplMaxSize is
            // taken from the info rather than computed.
            if (appinfo.SettingVersion == 2)
            {
                SdStartAddress = appinfo.SdAddress;
                SdMaxSize = appinfo.SDMaxSize;

                ApplStartAddress = appinfo.AppAddress;
                BlStartAddress = appinfo.BootloaderAddress;
                BlMaxSize = appinfo.BootloaderMaxSize;
                DFUSettingAddress = appinfo.SettingAddress;
                ApplMaxSize = appinfo.AppMaxSize;
                FactoryConfigAddress = appinfo.FactoryConfigAddress;
                return true;
            }
            // Without an embedded layout, the layout is chosen from the softdevice firmware ID
            // alone.
            switch (appinfo.SD_FWID)
            {
                case 169://s130
                case 174://s132
                    SdStartAddress = 0x00000;
                    SdMaxSize = 0x26000;
                    ApplStartAddress = 0x26000;
                    BlStartAddress = 0xE0000;
                    BlMaxSize = 0xF000;
                    DFUSettingAddress = 0xFF000;
                    // Half of the space between the end of the softdevice region and the
                    // bootloader: (0xE0000 - 0x26000) / 2 = 0x5D000.
                    ApplMaxSize = (BlStartAddress - SdMaxSize) / 2;
                    FactoryConfigAddress = 0xF2000;
                    return true;
                // This case uses a fixed ApplMaxSize of 0x4B000 instead of the halved formula.
                case 152://s110

                    SdStartAddress = 0x00000;
                    SdMaxSize = 0x1F000;
                    ApplStartAddress = 0x1F000;
                    ApplMaxSize = 0x4B000;
                    BlStartAddress = 0x72000;
                    DFUSettingAddress = 0x7E000;
                    FactoryConfigAddress = 0x7F000;
                    BlMaxSize =  0xA000;
                    return true;
                // ApplMaxSize here is (0x72000 - 0x26000) / 2 = 0x4C000 / 2 = 0x26000.
                case 175://s132+dfu
                    SdStartAddress = 0x00000;
                    SdMaxSize = 0x26000;
                    ApplStartAddress = 0x26000;
                    BlStartAddress = 0x72000;
                    BlMaxSize = 0xA000;
                    DFUSettingAddress = 0x7E000;
                    ApplMaxSize = (BlStartAddress - SdMaxSize) / 2;
                    FactoryConfigAddress = 0x7F000;
                    BlMaxSize = 0xA000;
                    return true;
                // ApplMaxSize here is (0x72000 - 0x19000) / 2 = 0x59000 / 2 = 0x2C800. Only this
                // overload handles this ID, so SetAddress(uint) returns false for it.
                case 208://s130,pipit 标准
                    SdStartAddress = 0x00000;
                    SdMaxSize = 0x19000;
                    ApplStartAddress = 0x19000;
                    BlStartAddress = 0x72000;
                    BlMaxSize = 0xA000;
                    DFUSettingAddress = 0x7E000;
                    ApplMaxSize = (BlStartAddress - SdMaxSize) / 2;
                    FactoryConfigAddress = 0x7F000;
                    BlMaxSize = 0xA000;
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Uses the same fixed layouts as the switch in SetAddress(AppFwInfo_t), keyed only on the
        /// firmware ID and without the SettingVersion 2 branch. For an unknown ID it returns false
        /// and changes nothing.
        /// </summary>
        public static bool SetAddress(uint SD_FW)
        {
            switch (SD_FW)
            {
                case 169://s130
                case 174://s132
                    SdStartAddress = 0x00000;
                    SdMaxSize = 0x26000;
                    ApplStartAddress = 0x26000;
                    BlStartAddress = 0xE0000;
                    BlMaxSize = 0xF000;
                    DFUSettingAddress = 0xFF000;
                    ApplMaxSize = (BlStartAddress - SdMaxSize) / 2;
                    FactoryConfigAddress = 0xF2000;
                    return true;
                case 152://s110
                    SdStartAddress = 0x00000;
                    SdMaxSize = 0x1F000;
                    ApplStartAddress = 0x1F000;
                    ApplMaxSize = 0x4B000;
                    BlStartAddress = 0x72000;
                    DFUSettingAddress = 0x7E000;
                    FactoryConfigAddress = 0x7F000;
                    BlMaxSize = 0xA000;
                    return true;
                case 175://s132+dfu
                    SdStartAddress = 0x00000;
                    SdMaxSize = 0x26000;
                    ApplStartAddress = 0x26000;
                    BlStartAddress = 0x72000;
                    BlMaxSize = 0xA000;
                    DFUSettingAddress = 0x7E000;
                    ApplMaxSize = (BlStartAddress - SdMaxSize) / 2;
                    FactoryConfigAddress = 0x7F000;
                    BlMaxSize = 0xA000;
                    return true;
                default:
                    break;
            }
            return false;
        }
        #endregion

        #region security parameter
        /// <summary>
        /// Both flags are true until InitConfig reads them from the ini. SaveConfig writes them as
        /// 1 or 0.
        /// </summary>
        public static bool hasAESCrypto = true;
        public static bool hasECCDSA = true;
        /// <summary>
        /// Working key bytes, sized by the length constants. InitConfig and the constructor copy
        /// into these arrays instead of replacing them, so any reference held elsewhere sees the
        /// new bytes.
        /// </summary>
        public static byte[] AESCryptoKey = new byte[AESKEY_Length];
        public static byte[] AESCryptoIV = new byte[AESIV_Length];
        public static byte[] uECCPrivKey = new byte[uECCPrivKey_Length];

        /// <summary>
        /// Built-in fallback values. The constructor copies them in, and so does InitConfig when an
        /// ini entry is missing or has the wrong length.
        /// </summary>
        private static readonly byte[] AESKEY = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private static readonly byte[] AESIV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private static readonly byte[] uECCPRIVKEY = new byte[]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        #endregion

        #region public function
        /// <summary>
        /// Constructing an instance writes to static state: each new DfuConfig resets the three key
        /// arrays to the built-in values, discarding whatever InitConfig loaded before.
        /// </summary>
        public DfuConfig()
        {
            Array.Copy(AESKEY, AESCryptoKey, AESKEY_Length);
            Array.Copy(AESIV, AESCryptoIV, AESIV_Length);
            Array.Copy(uECCPRIVKEY, uECCPrivKey, uECCPrivKey_Length);
        }

        /// <summary>
        /// Loads hextool.ini from Environment.CurrentDirectory, which is the working directory and
        /// not necessarily the executable's folder. If the file is absent, nothing changes and
        /// every static keeps its current value. Key entries fall back to built-in values when
        /// their length is wrong. Address entries keep their previous values when the text fails
        /// CheckHexIsValid.
        /// </summary>
        public static void InitConfig( )
        {
            string    toolSettingPath = Environment.CurrentDirectory + "\\hextool.ini";
            string tempStr = string.Empty;
            
            if (File.Exists(toolSettingPath))
            {

                // A result above zero counts as true, which matches the 1 or 0 written by
                // SaveConfig.
                ToProExe = (IniFile.uReadIniData(ToolSection, ToolType, null, toolSettingPath) > 0);

                AppFilePath = IniFile.ReadIniData(MergeSection, MergeAppFilePath, null, toolSettingPath);
                SdFilePath = IniFile.ReadIniData(MergeSection, MergeSdFilePath, null, toolSettingPath);
                BlFilePath = IniFile.ReadIniData(MergeSection, MergeBlFilePath, null, toolSettingPath);
                CfgFilePath = IniFile.ReadIniData(MergeSection, MergeCfFilePath, null, toolSettingPath);
                hasCfgFile = (IniFile.uReadIniData(MergeSection, MergeHasCfFile, null, toolSettingPath) > 0);

                tempStr = IniFile.ReadIniData(UpdateSection, UpdateDFUType, null, toolSettingPath);
                // An empty entry selects Application. Any other text must be an exact DFUType
                // member name, because Enum.Parse throws ArgumentException otherwise and nothing
                // here catches it.
                if (tempStr != string.Empty)
                {
                    dfuType = (DFUType)Enum.Parse(typeof(DFUType), tempStr);
                }
                else
                {
                    dfuType = DFUType.Application;
                }
                // The target paths are stored as read, with no check that the files exist.
                targetFile[0] = IniFile.ReadIniData(UpdateSection, UpdateTargetFile0, null, toolSettingPath);
                targetFile[1] = IniFile.ReadIniData(UpdateSection, UpdateTargetFile1, null, toolSettingPath);

                hasAESCrypto =  IniFile.uReadIniData(ConfSection, ConfHasAesCrypto, null, toolSettingPath) > 0;
                hasECCDSA = (IniFile.uReadIniData(ConfSection, ConfHasEccdsa, null, toolSettingPath) > 0);
                
                byte[] tempValue;
                // A key is taken from the ini only at exactly 16 bytes (32 for the ECC key). A
                // null or, for example, 15-byte value restores the built-in default instead, so a
                // bad entry also undoes any value loaded earlier.
                tempValue = IniFile.arReadIniData(ConfSection, ConfAESKey, null, toolSettingPath);
                if (tempValue == null || tempValue.Length != AESKEY_Length)
                {
                    Array.Copy(AESKEY, 0, AESCryptoKey, 0, AESKEY_Length);
                }
                else
                {
                    Array.Copy(tempValue, 0, AESCryptoKey, 0, AESKEY_Length  );
                }
                tempValue = IniFile.arReadIniData(ConfSection, ConfAESIV, null, toolSettingPath);
                if (tempValue == null || tempValue.Length != AESIV_Length)
                {
                    Array.Copy(AESIV, 0, AESCryptoIV, 0, AESIV_Length);
                }
                else
                {
                    Array.Copy(tempValue, 0, AESCryptoIV, 0, AESIV_Length); 
                }
                tempValue = IniFile.arReadIniData(ConfSection, ConfECCPrivKey, null, toolSettingPath);
                if (tempValue == null || tempValue.Length != uECCPrivKey_Length)
                {
                    Array.Copy(uECCPRIVKEY, 0, uECCPrivKey, 0, uECCPrivKey_Length);   
                }
                else
                {
                    Array.Copy(tempValue, 0, uECCPrivKey, 0, uECCPrivKey_Length);
                }
                      
                // Each address or size is replaced only when CheckHexIsValid accepts the text;
                // otherwise the default or SetAddress value stays. ApplMaxSize is read as given
                // and not recomputed, so editing a start address in the ini does not change it.
                tempStr = IniFile.ReadIniData(AddrSection, ConfSdStart, null, toolSettingPath);
                if (UtilHelper.CheckHexIsValid(tempStr))
                {
                    SdStartAddress = UtilHelper.StrToU32(tempStr);
                }
                tempStr = IniFile.ReadIniData(AddrSection, ConfSdSize, null, toolSettingPath);
                if (UtilHelper.CheckHexIsValid(tempStr))
                {
                    SdMaxSize = UtilHelper.StrToU32(tempStr);
                }
                tempStr = IniFile.ReadIniData(AddrSection, ConfAppStart, null, toolSettingPath);
                if (UtilHelper.CheckHexIsValid(tempStr))
                {
                    ApplStartAddress = UtilHelper.StrToU32(tempStr);
                }
                tempStr = IniFile.ReadIniData(AddrSection, ConfAppMaxSize, null, toolSettingPath);
                if (UtilHelper.CheckHexIsValid(tempStr))
                {
                    ApplMaxSize = UtilHelper.StrToU32(tempStr);
                }
                tempStr = IniFile.ReadIniData(AddrSection, ConfBlStart, null, toolSettingPath);
                if (UtilHelper.CheckHexIsValid(tempStr))
                {
                    BlStartAddress = UtilHelper.StrToU32(tempStr);
                }
                tempStr = IniFile.ReadIniData(AddrSection, ConfBlMaxSize, null, toolSettingPath);
                if (UtilHelper.CheckHexIsValid(tempStr))
                {
                    BlMaxSize = UtilHelper.StrToU32(tempStr);
                }
                
            }
        }

        /// <summary>
        /// Writes every persisted setting to hextool.ini in the current directory and returns that
        /// path. When the file is absent it is created empty first, and Dispose releases the handle
        /// from File.Create before the ini writes open the file again.
        /// </summary>
        public static string SaveConfig()
        {
            string setting_path = Environment.CurrentDirectory + "\\hextool.ini";
            if (!File.Exists(setting_path))
            {
                File.Create(setting_path).Dispose();
            }
            // Flags are written as 1 or 0, which InitConfig reads back as true when above zero.
            IniFile.WriteIniData(ToolSection, ToolType, ToProExe?"1":"0", setting_path);

            IniFile.WriteIniData(MergeSection, MergeAppFilePath, AppFilePath, setting_path);
            IniFile.WriteIniData(MergeSection, MergeSdFilePath, SdFilePath, setting_path);
            IniFile.WriteIniData(MergeSection, MergeBlFilePath, BlFilePath, setting_path);
            IniFile.WriteIniData(MergeSection, MergeCfFilePath, CfgFilePath, setting_path);
            IniFile.WriteIniData(MergeSection, MergeHasCfFile, hasCfgFile?"1":"0", setting_path);

            // The enum member name is written, which is the form Enum.Parse in InitConfig expects.
            IniFile.WriteIniData(UpdateSection, UpdateDFUType, dfuType.ToString(), setting_path);
            IniFile.WriteIniData(UpdateSection, UpdateTargetFile0, targetFile[0], setting_path);
            IniFile.WriteIniData(UpdateSection, UpdateTargetFile1, targetFile[1], setting_path);

            IniFile.WriteIniData(ConfSection, ConfHasAesCrypto, hasAESCrypto?"1":"0", setting_path);
            IniFile.WriteIniData(ConfSection, ConfHasEccdsa, hasECCDSA?"1":"0", setting_path);
            // The key arrays are stored as hex text produced by HexArray2HexStr.
            IniFile.WriteIniData(ConfSection, ConfAESKey, UtilHelper.HexArray2HexStr(AESCryptoKey), setting_path);
            IniFile.WriteIniData(ConfSection, ConfAESIV, UtilHelper.HexArray2HexStr(AESCryptoIV), setting_path);
            IniFile.WriteIniData(ConfSection, ConfECCPrivKey, UtilHelper.HexArray2HexStr(uECCPrivKey), setting_path);

            // Addresses are written as uppercase hex without a prefix, so 0x26000 becomes 26000.
            // InitConfig reads each key by name, so the order of these writes does not matter.
            IniFile.WriteIniData(AddrSection, ConfAppStart, ApplStartAddress.ToString("X"), setting_path);
            IniFile.WriteIniData(AddrSection, ConfAppMaxSize, ApplMaxSize.ToString("X"), setting_path);
            IniFile.WriteIniData(AddrSection, ConfSdStart, SdStartAddress.ToString("X"), setting_path);
            IniFile.WriteIniData(AddrSection, ConfSdSize, SdMaxSize.ToString("X"), setting_path);
            IniFile.WriteIniData(AddrSection, ConfBlStart, BlStartAddress.ToString("X"), setting_path);
            IniFile.WriteIniData(AddrSection, ConfBlMaxSize, BlMaxSize.ToString("X"), setting_path);


            return setting_path;
        }
        #endregion
    }
}
