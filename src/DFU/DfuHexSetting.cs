/*
 * Builds the byte image of a bootloader settings page: a fixed sequence of 32-bit values, most of
 * them left at zero, preceded by a CRC32 of the rest. Callers set the few exposed fields through
 * the properties and then read RawValue. RawValue serializes the fields, computes the CRC through
 * CppDLL.Crc32Compute and stores it back in the crc field as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HexTools.Utilities;
using HexTools.DLL; 

namespace HexTools.DFU
{
    /// <summary>
    /// 设置 DfuSetting page 
    /// 目前看到的 bootloader 的 setting page 的
    /// </summary>
    class DfuHexSetting
    {
        #region member
        /// <summary>
        /// Declaration order does not define the page layout; the order of the AddRange calls in
        /// RawValue does.
        /// </summary>
        uint crc;
        uint setting_version;
        uint app_version;
        uint bootloader_version;
        uint  bank_layout;
        uint  bank_current;
        uint bank0_image_size;
        uint bank0_image_crc;
        uint bank0_bank_code;
        uint bank1_image_size;
        uint bank1_image_crc;
        uint bank1_bank_code;
        uint write_offset;
        uint sd_size;
        uint progress_command_size;
        uint progress_command_offset;
        uint progress_command_crc;
        uint progress_data_object_size;
        uint progress_firmware_image_crc;
        uint progress_firmware_image_last_crc;
        uint progress_firmware_image_offset;
        uint progress_firmware_image_last_offset;
        uint enter_buttonless_dfu;
        #endregion

        #region init
        /// <summary>
        /// Only the buttonless-DFU flag comes from the caller, stored as 1 or 0, and every other
        /// field starts at zero. Fields without a property (bank_current, the bank1 values,
        /// write_offset, sd_size and the progress values) stay zero for the object's lifetime.
        /// </summary>
        public DfuHexSetting(bool enter_buttonless_dfu)
        {
            this.enter_buttonless_dfu = (uint)(enter_buttonless_dfu ? 1 : 0);

            crc = 0;
            setting_version = 0;
            app_version = 0;
            bootloader_version = 0;
            bank_layout= 0;
            bank_current = 0;
            bank0_image_size= 0;
            bank0_image_crc = 0;
            bank0_bank_code = 0;
            bank1_image_size = 0;
            bank1_image_crc = 0;
            bank1_bank_code = 0;
            write_offset = 0;
            sd_size = 0;
            progress_command_size = 0;
            progress_command_offset= 0;
            progress_command_crc = 0;
            progress_data_object_size = 0;
            progress_firmware_image_crc = 0;
            progress_firmware_image_last_crc = 0;
            progress_firmware_image_offset = 0;
            progress_firmware_image_last_offset = 0;
        }
        #endregion

        #region property
        /// <summary>
        /// Any value set here is overwritten on the next read of RawValue, which recomputes the CRC
        /// from the other fields.
        /// </summary>
        public uint Crc
        {
            get
            {
                return crc;
            }
            set { crc = value; }
        }
        public uint Setting_version
        {
            get { return setting_version; }
            set { setting_version = value; }
        }
        public uint App_version
        {
            get { return app_version; }
            set { app_version = value; }
        }

        public uint Bank0_image_size
        {
            get
            {
                return bank0_image_size;
            }
            set { bank0_image_size = value; }
        }
        public uint Bank0_image_crc
        {
            get
            {
                return bank0_image_crc;
            }
            set { bank0_image_crc = value; }
        }

        public uint Bank0_bank_code
        {
            get
            {
                return bank0_bank_code;
            }
            set { bank0_bank_code = value; }
        }

        public uint Bootloader_version
        {
            get { return bootloader_version; }
            set { bootloader_version = value; }
        }
        public uint Bank_layout
        {
            get { return bank_layout; }
            set { bank_layout = value; }
        }
        /// <summary>
        /// Each read rebuilds the page. The 22 values are appended in a fixed order with
        /// enter_buttonless_dfu last, a CRC32 is computed over those bytes with 0 as the third
        /// argument, and the CRC is inserted in front. If each value encodes to four bytes, 88
        /// bytes are checked and 92 are returned. Reordering or adding a line changes both the
        /// layout and the CRC.
        /// </summary>
        public byte[] RawValue
        {
            get
            {
                List<byte> retValue = new List<byte>();
                retValue.AddRange(UtilHelper.UInt32Encode(this.setting_version));
                retValue.AddRange(UtilHelper.UInt32Encode(this.app_version));
                retValue.AddRange(UtilHelper.UInt32Encode(this.bootloader_version));
                retValue.AddRange(UtilHelper.UInt32Encode(this.bank_layout));
                retValue.AddRange(UtilHelper.UInt32Encode(this.bank_current));
                retValue.AddRange(UtilHelper.UInt32Encode(this.bank0_image_size));
                retValue.AddRange(UtilHelper.UInt32Encode(this.bank0_image_crc));
                retValue.AddRange(UtilHelper.UInt32Encode(this.bank0_bank_code));
                retValue.AddRange(UtilHelper.UInt32Encode(this.bank1_image_size));
                retValue.AddRange(UtilHelper.UInt32Encode(this.bank1_image_crc));
                retValue.AddRange(UtilHelper.UInt32Encode(this.bank1_bank_code));
                retValue.AddRange(UtilHelper.UInt32Encode(this.write_offset));
                retValue.AddRange(UtilHelper.UInt32Encode(this.sd_size));
                retValue.AddRange(UtilHelper.UInt32Encode(this.progress_command_size));
                retValue.AddRange(UtilHelper.UInt32Encode(this.progress_command_offset));
                retValue.AddRange(UtilHelper.UInt32Encode(this.progress_command_crc));
                retValue.AddRange(UtilHelper.UInt32Encode(this.progress_data_object_size));
                retValue.AddRange(UtilHelper.UInt32Encode(this.progress_firmware_image_crc));
                retValue.AddRange(UtilHelper.UInt32Encode(this.progress_firmware_image_last_crc));
                retValue.AddRange(UtilHelper.UInt32Encode(this.progress_firmware_image_offset));
                retValue.AddRange(UtilHelper.UInt32Encode(this.progress_firmware_image_last_offset));
                retValue.AddRange(UtilHelper.UInt32Encode(this.enter_buttonless_dfu));

                // The CRC does not cover its own slot, because it is computed before the insert.
                // This getter also assigns crc, so reading RawValue changes what Crc returns.
                crc = CppDLL.Crc32Compute(retValue.ToArray(), (uint)retValue.Count, 0);
                retValue.InsertRange(0, UtilHelper.UInt32Encode(crc));

                return retValue.ToArray();
            }
        }
        #endregion
    }
}
