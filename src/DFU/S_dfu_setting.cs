/*
 * Decodes firmware information blocks taken from images into plain structs. ApplInfoDecode and
 * BlInfoDecode share FwInfoDecode, which checks the size and a magic value, reads a fixed layout
 * and then an optional extended layout. SdInfoDecode reads the softdevice block. The resulting
 * AppFwInfo_t feeds DfuConfig.SetAddress, which uses its address fields only when SettingVersion
 * is 2. The static fields on S_dfu_setting start out as invalid markers.
 */
using System;
using System.Text;
using HexTools.Utilities;


namespace HexTools.DFU
{
    struct SoftDeviceInfo_t
    {
        bool valid;
        uint size;
        UInt16 fwid;
        uint id;
        uint version;

        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }
        public uint Size
        {
            get { return size; }
            set { size = value; }
        }
        public UInt16 Fwid
        {
            get { return fwid; }
            set { fwid = value; }
        }
        public uint Id
        {
            get { return id; }
            set { id = value; }
        }
        public uint Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Reads size, firmware ID, ID and version at byte offsets 8, 12, 16 and 20, so rawValue
        /// needs at least 24 bytes. Bytes 0 to 7 are not read, and valid is set without checking
        /// the content.
        /// </summary>
        public SoftDeviceInfo_t(byte[] rawValue)
        {
            size = UtilHelper.BytesToU32(rawValue, 8);
            fwid = UtilHelper.BytesToUshort(rawValue, 12);
            id = UtilHelper.BytesToU32(rawValue, 16);
            version = UtilHelper.BytesToU32(rawValue, 20);
            valid = true;
        }

        /// <summary>
        /// Splits a decimal-packed version: for 6001000, 6001000 / 1000000 = 6, 1000 / 1000 = 1 and
        /// 6001000 % 1000 = 0, giving v6.1.0.
        /// </summary>
        public string VersionToString
        {
            get
            {
                string info = string.Format("v{0}.{1}.{2}", version / 1000000, (version % 1000000) / 1000, version % 1000);
                return info;
            }
        }
    }

    /// <summary>
    /// Info for an application or bootloader. The address properties matter only when
    /// SettingVersion is 2, and UInt32.MaxValue marks an address that was never set.
    /// </summary>
    public struct AppFwInfo_t
    {
        public bool valid;
        public uint FW_VERSION;
        public uint HW_VERSION;
        public uint SD_VERSION;
        public uint SD_FWID;
        public string DATE;
        public string TIME;
        public uint SettingVersion { get; set; }
        public uint SdAddress { get; set; }
        public uint BootloaderAddress { get; set; }
        public uint AppAddress { get; set; }
        public uint SettingAddress { get; set; }
        public uint FactoryConfigAddress { get; set; }
        public uint SDMaxSize { get; set; }
        public uint BootloaderMaxSize { get; set; }
        public uint AppMaxSize { get; set; }
        public uint FW_SIZE { get; set; }
       
        /// <summary>
        /// Builds info from explicit values with SettingVersion 1, so DfuConfig.SetAddress ignores
        /// its address fields and picks a layout from sd_fwid.
        /// </summary>
        public AppFwInfo_t(uint fw_ver, uint fw_size ,uint hw_ver, uint sd_ver, uint sd_fwid, string date, string time)
        {
            valid = true;
            FW_VERSION = fw_ver;
            FW_SIZE = fw_size;
            HW_VERSION = hw_ver;
            SD_VERSION = sd_ver;
            SD_FWID = sd_fwid;
            DATE = date;
            TIME = time;
            SettingVersion = 0x01;
            SettingAddress = UInt32.MaxValue;
            FactoryConfigAddress = UInt32.MaxValue;
            SdAddress = UInt32.MaxValue;
            AppAddress = UInt32.MaxValue;
            BootloaderAddress = UInt32.MaxValue;
            
            AppMaxSize = 0;
            SDMaxSize = 0;
            BootloaderMaxSize = 0;
        }

        /// <summary>
        /// Empty marker used as the starting point for decoding and for the statics. SettingVersion
        /// 0 and the MaxValue addresses remain unless FwInfoDecode finds the extended block.
        /// </summary>
        public AppFwInfo_t(bool valid)
        {
            this.valid = valid;
            this.FW_VERSION = 0;
            this.FW_SIZE = 0;
            this.HW_VERSION = 0;
            this.SD_VERSION = 0;
            this.SD_FWID = 0;
            this.DATE = string.Empty;
            this.TIME = string.Empty;
            SettingVersion = 0x00;
            SettingAddress = UInt32.MaxValue;
            FactoryConfigAddress = UInt32.MaxValue;
            SdAddress = UInt32.MaxValue;
            AppAddress = UInt32.MaxValue;
            BootloaderAddress = UInt32.MaxValue;

            AppMaxSize = 0;
            SDMaxSize = 0;
            BootloaderMaxSize = 0;
        }
        
        /// <summary>
        /// Prints one dotted number per byte, from most to least significant, so 0x01020304 gives
        /// 1.2.3.4.
        /// </summary>
        public string FwVersionString()
        {
            string retString = ((FW_VERSION >> 24) & 0xFF).ToString() + ".";
            retString = retString + ((FW_VERSION >> 16) & 0xFF).ToString() + ".";
            retString = retString + ((FW_VERSION >> 8) & 0xFF).ToString() + ".";
            retString += (FW_VERSION & 0xFF).ToString();
            return retString;
        }
        /// <summary>
        /// Uses the same decimal split as SoftDeviceInfo_t.VersionToString but without the leading
        /// v, so 7002001 gives 7.2.1.
        /// </summary>
        public string SdFwVersionString()
        {
            string retString = (SD_VERSION/1000000).ToString() + ".";
            retString = retString + ((SD_VERSION%1000000)/1000).ToString() + ".";
            retString += (SD_VERSION%1000).ToString();
            return retString;
        }
        public string SdFwidString()
        {
            // Prints hex with at least two digits, so 0x3C gives 3C and 5 gives 05. Larger IDs
            // print with more digits.
            return string.Format("{0:X02}", SD_FWID);
        }
        public string HwPlatformString()
        {
            return HW_VERSION.ToString();
        }
    }

    struct SdFwInfo_t
    {
        bool valid;
        UInt32 SIZES;
        UInt16 FWID;
        UInt32 ID;
        UInt32 VERSION;
        public SdFwInfo_t(UInt32 size, UInt16 fwid, UInt32 id, UInt32 version)
        {
            valid = true;
            SIZES = size;
            FWID = fwid;
            ID = id;
            VERSION = version;
        }

        /// <summary>
        /// Zeroed struct carrying the given flag. FwVersionString returns an empty string whatever
        /// these fields hold.
        /// </summary>
        public SdFwInfo_t(bool valid)
        {
            this.valid = valid;
            this.SIZES = 0;
            this.FWID = 0;
            this.ID = 0;
            this.VERSION = 0;
        }
        public string FwVersionString()
        {
            return string.Empty;
        }
    }

    class S_dfu_setting
    {
        public static DFUType Type = DFUType.Application;
        /// <summary>
        /// Offsets of the info blocks within images. applInfoOffset and blInfoOffset equal
        /// APP_INFO_STRUCT_OFFSET, and sdInfoOffset equals SD_INFO_STRUCT_OFFSET_IN_HEX.
        /// </summary>
        public static uint applInfoOffset = 0x2000;
        public static uint blInfoOffset = 0x2000;
        public static uint sdInfoOffset = 0x3000;
        public static AppFwInfo_t ApplInfo = new AppFwInfo_t(false);
        public static AppFwInfo_t BlInfo = new AppFwInfo_t(false);
        public static SdFwInfo_t SdInfo = new SdFwInfo_t(false);

        /// <summary>
        /// it is a flag in hex file
        /// </summary>
        const uint ApplMagicCode = 0xA991C0DE;
        const uint BlMagicCode = 0xB11FC0DE;

        /// <summary>
        /// Layout of the application or bootloader info block: magic at 0, firmware version at 4,
        /// size at 8, hardware version at 12, softdevice version at 16, softdevice ID at 20, date
        /// text at 24 to 34, time text at 36 to 43, then an optional extended block from 44.
        /// </summary>
        const uint APP_INFO_STRUCT_OFFSET = 0x2000;
        const uint APP_INFO_MAGIC_OFFSET = 0x00;

        const int APP_INFO_FW_VERSION_OFFSET = 4;

        const int APP_INFO_FW_SIZE_OFFSET = 8;

        const int APP_INFO_HW_VERSION_OFFSET = 12;

        const int APP_INFO_SD_VERSION_OFFSET = 16;

        const int APP_INFO_SD_FWID_OFFSET = 20;

        const int APP_INFO_COMP_DATE_OFFSET = 24;

        const int APP_INFO_COMP_TIME_OFFSET = 36;

        public const int APP_INFO_SIZE = 200;


        /// <summary>
        /// The softdevice block sits at different offsets in hex and binary images. The field
        /// offsets below equal the ones read by the SoftDeviceInfo_t constructor.
        /// </summary>
        const uint SD_INFO_STRUCT_OFFSET_IN_HEX = 0x3000;
        const uint SD_INFO_STRUCT_OFFSET_IN_BIN = 0x2000;
        const uint SD_INFO_SIZE_OFFSET = 0x08;
        const uint SD_INFO_FWID_OFFSET = 0x0C;
        const uint SD_INFO_ID_OFFSET = 0x10;
        const uint SD_INFO_VERSION_OFFSET = 0x14;
        public const int SD_INFO_SIZE = 32;

        /// <summary>
        /// Returns the invalid marker when the block is not exactly APP_INFO_SIZE bytes or its
        /// first word differs from the expected magic. Otherwise it fills the base fields and reads
        /// the extended layout only if a second copy of the same magic sits at offset 44. The
        /// result is marked valid in either case.
        /// </summary>
        static AppFwInfo_t FwInfoDecode(byte[] info, uint magic_code)
        {
            AppFwInfo_t retInfo = new AppFwInfo_t(false);

            if (info.Length != APP_INFO_SIZE)
                return retInfo;

            uint magic = UtilHelper.BytesToU32(info, 0);
            if (magic != magic_code)
                return retInfo;

            retInfo.FW_VERSION = UtilHelper.BytesToU32(info, APP_INFO_FW_VERSION_OFFSET);
            retInfo.FW_SIZE = UtilHelper.BytesToU32(info, APP_INFO_FW_SIZE_OFFSET);
            retInfo.HW_VERSION = UtilHelper.BytesToU32(info, APP_INFO_HW_VERSION_OFFSET);
            retInfo.SD_VERSION = UtilHelper.BytesToU32(info, APP_INFO_SD_VERSION_OFFSET);
            retInfo.SD_FWID = UtilHelper.BytesToU32(info, APP_INFO_SD_FWID_OFFSET);
            // Each space becomes a dash, so two spaces in a row become two dashes. The text is
            // otherwise kept as is, with no trimming.
            retInfo.DATE = Encoding.ASCII.GetString(info, APP_INFO_COMP_DATE_OFFSET, 11);//date is 11 chars string,separate by ascii
            retInfo.DATE = retInfo.DATE.Replace(" ", "-");

            retInfo.TIME = Encoding.ASCII.GetString(info, APP_INFO_COMP_TIME_OFFSET, 8);//time is 8 chars string,separate by ascii

            int offset = 44;
            // This test always passes after the 200-byte length check. The extended block runs
            // from 44 through 83: the magic, then SettingVersion and eight address or size words,
            // read in this fixed order.
            if (info.Length > offset + 4)
            {
                magic = UtilHelper.BytesToU32(info, offset);
                offset += 4;
                // Without this second magic the result keeps SettingVersion 0 and the unset
                // addresses, so DfuConfig.SetAddress falls back to SD_FWID.
                if (magic == magic_code)
                {
                    retInfo.SettingVersion = UtilHelper.BytesToU32(info, offset);
                    offset += 4;
                    retInfo.SdAddress = UtilHelper.BytesToU32(info, offset);
                    offset += 4;
                    retInfo.BootloaderAddress = UtilHelper.BytesToU32(info, offset);
                    offset += 4;
                    retInfo.AppAddress = UtilHelper.BytesToU32(info, offset);
                    offset += 4;
                    retInfo.SettingAddress = UtilHelper.BytesToU32(info, offset);
                    offset += 4;
                    retInfo.FactoryConfigAddress = UtilHelper.BytesToU32(info, offset);
                    offset += 4;

                    retInfo.SDMaxSize = UtilHelper.BytesToU32(info, offset);
                    offset += 4;
                    retInfo.BootloaderMaxSize = UtilHelper.BytesToU32(info, offset);
                    offset += 4;
                    retInfo.AppMaxSize = UtilHelper.BytesToU32(info, offset);
                    offset += 4;
                }
            }

            retInfo.valid = true;
            return retInfo;
        }
        /// <summary>
        /// Appfwinfo_t the second decode funtion
        /// </summary>
        /// <param name="info">raw hex file block with a magic code</param>
        /// <returns>Appfwinfo_t</returns>
        public static AppFwInfo_t ApplInfoDecode(byte[] info)
        {
            return FwInfoDecode(info, ApplMagicCode);
        }

        public static AppFwInfo_t BlInfoDecode(byte[] info)
        {
            return FwInfoDecode(info, BlMagicCode);
        }

        /// <summary>
        /// A block of any length other than 32 bytes yields a default struct with Valid false and
        /// every field zero.
        /// </summary>
        public static SoftDeviceInfo_t SdInfoDecode(byte[] info)
        {
            if (info.Length != SD_INFO_SIZE)
                return new SoftDeviceInfo_t();

            return new SoftDeviceInfo_t(info);
        }
    }
}
