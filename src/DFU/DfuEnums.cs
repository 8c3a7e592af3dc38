namespace HexTools.DFU
{
    /**
    @enum DFUType
    @details:  固件类型
    **/
    public enum DFUType
    {
        /// <summary>
        /// Values are implicit, 0..3 in declaration order, so inserting or reordering entries
        /// changes them.
        /// </summary>
        Application,            ///< 应用程序
        Softdevice,             ///< 软件设备，通常指 BLE 栈
        Bootloader,             ///< 引导强设备
        Softdevice_Bootloader,  ///< 软件与引导强
    }

    /**
    @enum DfuInitHashType
    @details:  Hash 校验类型
    **/
    public enum DfuInitHashType
    {
        DFU_HASH_TYPE_NO_HASH = 0,      ///< 无效的
        DFU_HASH_TYPE_SHA256 = 1,       ///< SHA256
        DFU_HASH_TYPE_MD5 = 2,          ///< MD5
    }

    /**
    @enum DfuInitSignType
    @details:  签名校验类型
    @warning:  必须与 Bootloader 中的 dfu_trans_utils.h 定义时保持一致。
    **/
    public enum DfuInitSignType
    {
        /// <summary>
        /// Values are implicit, 0 and 1, so the declaration order itself must stay the same.
        /// </summary>
        DFU_SIGNATURE_TYPE_ECDSA_P256_SHA256,   ///< ECC 签名。
        DFU_SIGNATURE_TYPE_ED25519,             ///< 未支持的类型
    }

    public enum DfuInitPb
    {
        /// <summary>
        /// Each value is set explicitly, so entries may be reordered without changing any number.
        /// </summary>
        PB_INIT_SIGN = 1,
        PB_INIT_HASH = 2,
        PB_INIT_CRC32 = 3,
        PB_INIT_DFU_TYPE = 4,
        PB_INIT_APP_SIZE = 5,
        PB_INIT_SD_SIZE = 6,
        PB_INIT_BL_SIZE = 7,
        PB_INIT_FW_VER = 8,
        PB_INIT_HW_VER = 9,
        PB_INIT_SD_FWID = 10,
        PB_INIT_ENCRYT_CRC32 = 11,
    }
}
