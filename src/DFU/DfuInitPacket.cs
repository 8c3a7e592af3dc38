/*
 * Builds the byte image of a DFU init command from values set one at a time. Each Update method
 * stores a value and raises a matching has-flag. UnsignedByteArray and SignedByteArray check the
 * required flags, then emit a run of records. Each record is a length byte counting the bytes
 * after it, a DfuInitPb tag and a payload. The signed form only adds a leading signature record,
 * and both serializers store the emitted size in length, read back through Length. Because this is
 * a struct, updates made through a copy do not reach the stored value, so callers must mutate the
 * stored instance, such as Dfu.initCommand, directly.
 */
using System;

namespace HexTools.DFU {
    struct DfuInitPacket {
        #region Constructor
        /// <summary>
        /// Every has-flag starts false except two: hasHash comes from the argument and
        /// hasEncryptCrc32 is set true. The arrays get their fixed sizes so the Update methods can
        /// copy straight into them. Passing true marks the zero-filled 32-byte hash as present
        /// without any UpdateHash call.
        /// </summary>
        public DfuInitPacket(bool hasHash) {
            hasSigned = false;
            this.hasHash = hasHash;
            hasCrc32 = false;
            hasDfuType = false;
            hasAppSize = false;
            hasSdSize = false;
            hasBlSize = false;
            hasSdReq = false;
            hasAppVersion = false;
            hasHwVersion = false;

            Signature = new byte[64];
            SignType = DfuInitSignType.DFU_SIGNATURE_TYPE_ECDSA_P256_SHA256;

            hash = new byte[32];
            HashType = DfuInitHashType.DFU_HASH_TYPE_SHA256;

            crc32 = 0;

            // Both serializers write encryptCrc32 whether or not this flag is set, so it starts as
            // present with value 0.
            hasEncryptCrc32 = true;
            encryptCrc32 = 0;

            DfuType = DFUType.Application;

            appSize = 0;

            SdSize = 0;

            BlSize = 0;

            sdReqCnt = 0;
            // Room for four required IDs; UpdateSdReq fills the slots in order and sdReqCnt counts
            // how many are filled.
            sdFwIdReq = new UInt32[4];

            appVersion = 0;
            hwVersion = 0;

            // length stays 0 until a serializer succeeds.
            length = 0;
            cmdSize = 0;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// A signature of any length other than 64 is ignored without error, leaving hasSigned and
        /// the stored signature unchanged, so SignedByteArray keeps returning null until a valid
        /// one arrives.
        /// </summary>
        public void UpdateSignature(byte[] sig, DfuInitSignType sigType) {
            if (sig.Length != 64)
                return;

            // A default-constructed struct has null arrays, so the buffer is allocated here before
            // the copy.
            if (Signature == null)
                Signature = new byte[64];

            Array.Copy(sig, Signature, 64);

            SignType = sigType;
            hasSigned = true;
        }

        /// <summary>
        /// Same rule as UpdateSignature with 32 bytes: any other length returns without touching
        /// the stored hash or hasHash.
        /// </summary>
        public void UpdateHash(byte[] hash, DfuInitHashType hashType) {
            if (hash.Length != 32)
                return;

            if (this.hash == null)
                this.hash = new byte[32];

            Array.Copy(hash, this.hash, 32);

            HashType = hashType;
            hasHash = true;
        }

        public void UpdateCrc32(UInt32 crc32) {
            this.crc32 = crc32;
            hasCrc32 = true;
        }

        public void UpdateEncryptCrc32(UInt32 crc32) {
            encryptCrc32 = crc32;
            hasEncryptCrc32 = true;
        }

        public void UpdateDfuType(DFUType Type) {
            DfuType = Type;
            hasDfuType = true;
        }

        public void UpdateAppSize(UInt32 size) {
            appSize = size;
            hasAppSize = true;
        }

        public void UpdateSdSize(UInt32 size) {
            SdSize = size;
            hasSdSize = true;
        }

        public void UpdateBlSize(UInt32 size) {
            BlSize = size;
            hasBlSize = true;
        }

        /// <summary>
        /// Appends one ID per call; a fifth call indexes past the four slots and throws
        /// IndexOutOfRangeException. Each stored ID later becomes its own record under the same
        /// tag.
        /// </summary>
        public void UpdateSdReq(UInt32 sdFwId) {
            if (sdFwIdReq == null)
                sdFwIdReq = new UInt32[4];

            sdFwIdReq[sdReqCnt++] = sdFwId;
            hasSdReq = true;
        }

        public void UpdateAppVersion(UInt32 version) {
            appVersion = version;
            hasAppVersion = true;
        }

        public void UpdateHwVersion(UInt32 version) {
            hwVersion = version;
            hasHwVersion = true;
        }

        /// <summary>
        /// Requires the hash, crc32, DFU type, hardware version and at least one of the three
        /// sizes; if any is missing it sets length to 0 and returns null.
        /// </summary>
        public byte[] UnsignedByteArray() {
            if (!hasHash || !hasCrc32 || !hasDfuType || (!hasAppSize && !hasSdSize && !hasBlSize) || !hasHwVersion) {
                length = 0;
                return null;
            }
            // The 200-byte scratch buffer covers the largest case: the hash record takes 36 bytes,
            // the seven fixed 6-byte records take 42, the app version takes 6 and four ID records
            // take 24, for 108 bytes in all.
            Byte[] data = new byte[200];
            Int32 index = 0;

            //hash
            data[index] = (Byte)(hash.Length + 3);
            // Hash record: the length byte is the hash length plus 3 (tag, hash type, hash
            // length), so a 32-byte hash gives 35 and the record takes 36 bytes.
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_HASH;
            data[index + 2] = (Byte)HashType;
            data[index + 3] = (Byte)hash.Length;
            Array.Copy(hash, 0, data, index + 4, hash.Length);
            // Advancing by 1 plus the length byte steps over the length byte itself and everything
            // it counts.
            index += (1 + data[index]);

            //crc32
            data[index] = 5;
            // Each 32-bit field is a 6-byte record: length 5 (the tag plus four bytes), then the
            // value least significant byte first, so 0x12345678 goes out as 78 56 34 12.
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_CRC32;
            data[index + 2] = (Byte)crc32;
            data[index + 3] = (Byte)(crc32 >> 8);
            data[index + 4] = (Byte)(crc32 >> 16);
            data[index + 5] = (Byte)(crc32 >> 24);
            index += (1 + data[index]);

            //encryptCrc32
            data[index] = 5;
            // Written on every call; hasEncryptCrc32 is not consulted.
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_ENCRYT_CRC32;
            data[index + 2] = (Byte)encryptCrc32;
            data[index + 3] = (Byte)(encryptCrc32 >> 8);
            data[index + 4] = (Byte)(encryptCrc32 >> 16);
            data[index + 5] = (Byte)(encryptCrc32 >> 24);
            index += (1 + data[index]);

            //dfuType
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_DFU_TYPE;
            data[index + 2] = (Byte)DfuType;
            // The enum is widened to UInt32 so all four bytes of its numeric value can be shifted
            // out.
            data[index + 3] = (Byte)((UInt32)DfuType >> 8);
            data[index + 4] = (Byte)((UInt32)DfuType >> 16);
            data[index + 5] = (Byte)((UInt32)DfuType >> 24);
            index += (1 + data[index]);

            //appSize
            data[index] = 5;
            // All three size records are always written, even when only one size was set; an unset
            // size goes out as its stored value, which is 0 after the constructor.
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_APP_SIZE;
            data[index + 2] = (Byte)appSize;
            data[index + 3] = (Byte)(appSize >> 8);
            data[index + 4] = (Byte)(appSize >> 16);
            data[index + 5] = (Byte)(appSize >> 24);
            index += (1 + data[index]);

            //SdSize
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_SD_SIZE;
            data[index + 2] = (Byte)SdSize;
            data[index + 3] = (Byte)(SdSize >> 8);
            data[index + 4] = (Byte)(SdSize >> 16);
            data[index + 5] = (Byte)(SdSize >> 24);
            index += (1 + data[index]);

            //BlSize
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_BL_SIZE;
            data[index + 2] = (Byte)BlSize;
            data[index + 3] = (Byte)(BlSize >> 8);
            data[index + 4] = (Byte)(BlSize >> 16);
            data[index + 5] = (Byte)(BlSize >> 24);
            index += (1 + data[index]);

            //hwVersion
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_HW_VER;
            data[index + 2] = (Byte)hwVersion;
            data[index + 3] = (Byte)(hwVersion >> 8);
            data[index + 4] = (Byte)(hwVersion >> 16);
            data[index + 5] = (Byte)(hwVersion >> 24);
            index += (1 + data[index]);

            //appVersion
            if (hasAppVersion) {
                // The app version is the only optional single field; without it the record is left
                // out rather than sent as zero.
                data[index] = 5;
                data[index + 1] = (Byte)DfuInitPb.PB_INIT_FW_VER;
                data[index + 2] = (Byte)appVersion;
                data[index + 3] = (Byte)(appVersion >> 8);
                data[index + 4] = (Byte)(appVersion >> 16);
                data[index + 5] = (Byte)(appVersion >> 24);
                index += (1 + data[index]);
            }

            //sdReq
            if (hasSdReq) {
                // One record per collected ID, in the order UpdateSdReq received them.
                for (int i = 0; i < sdReqCnt; i++) {
                    data[index] = 5;
                    data[index + 1] = (Byte)DfuInitPb.PB_INIT_SD_FWID;
                    data[index + 2] = (Byte)sdFwIdReq[i];
                    data[index + 3] = (Byte)(sdFwIdReq[i] >> 8);
                    data[index + 4] = (Byte)(sdFwIdReq[i] >> 16);
                    data[index + 5] = (Byte)(sdFwIdReq[i] >> 24);
                    index += (1 + data[index]);
                }
            }

            // length reports the bytes actually used, for example 78 for the smallest unsigned
            // image.
            length = index;
            // The trimmed copy gives callers exactly length bytes instead of the 200-byte scratch
            // buffer.
            byte[] array = new byte[index];
            Array.Copy(data, array, index);

            return array;
        }

        /// <summary>
        /// Same layout as UnsignedByteArray with a signature record in front, and it also requires
        /// hasSigned.
        /// </summary>
        public byte[] SignedByteArray() {
            if (!hasSigned || !hasHash || !hasCrc32 || !hasDfuType || (!hasAppSize && !hasSdSize && !hasBlSize) || !hasHwVersion) {
                length = 0;
                return null;
            }
            Byte[] data = new byte[200];
            Int32 index = 0;

            //sign
            data[index] = (Byte)(Signature.Length + 3);
            // Signature record: the length byte is 67 for a 64-byte signature (tag, sign type,
            // signature length and data), 68 bytes in all. The smallest signed image is therefore
            // 146 bytes and the largest 176.
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_SIGN;
            data[index + 2] = (Byte)SignType;
            data[index + 3] = (Byte)Signature.Length;
            Array.Copy(Signature, 0, data, index + 4, Signature.Length);
            index += (1 + data[index]);

            //hash
            data[index] = (Byte)(hash.Length + 3);
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_HASH;
            data[index + 2] = (Byte)HashType;
            data[index + 3] = (Byte)hash.Length;
            Array.Copy(hash, 0, data, index + 4, hash.Length);
            index += (1 + data[index]);

            //crc32
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_CRC32;
            data[index + 2] = (Byte)crc32;
            data[index + 3] = (Byte)(crc32 >> 8);
            data[index + 4] = (Byte)(crc32 >> 16);
            data[index + 5] = (Byte)(crc32 >> 24);
            index += (1 + data[index]);


            //encryptCrc32
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_ENCRYT_CRC32;
            data[index + 2] = (Byte)encryptCrc32;
            data[index + 3] = (Byte)(encryptCrc32 >> 8);
            data[index + 4] = (Byte)(encryptCrc32 >> 16);
            data[index + 5] = (Byte)(encryptCrc32 >> 24);
            index += (1 + data[index]);


            //dfuType
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_DFU_TYPE;
            data[index + 2] = (Byte)DfuType;
            data[index + 3] = (Byte)((UInt32)DfuType >> 8);
            data[index + 4] = (Byte)((UInt32)DfuType >> 16);
            data[index + 5] = (Byte)((UInt32)DfuType >> 24);
            index += (1 + data[index]);

            //appSize
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_APP_SIZE;
            data[index + 2] = (Byte)appSize;
            data[index + 3] = (Byte)(appSize >> 8);
            data[index + 4] = (Byte)(appSize >> 16);
            data[index + 5] = (Byte)(appSize >> 24);
            index += (1 + data[index]);

            //SdSize
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_SD_SIZE;
            data[index + 2] = (Byte)SdSize;
            data[index + 3] = (Byte)(SdSize >> 8);
            data[index + 4] = (Byte)(SdSize >> 16);
            data[index + 5] = (Byte)(SdSize >> 24);
            index += (1 + data[index]);

            //BlSize
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_BL_SIZE;
            data[index + 2] = (Byte)BlSize;
            data[index + 3] = (Byte)(BlSize >> 8);
            data[index + 4] = (Byte)(BlSize >> 16);
            data[index + 5] = (Byte)(BlSize >> 24);
            index += (1 + data[index]);

            //hwVersion
            data[index] = 5;
            data[index + 1] = (Byte)DfuInitPb.PB_INIT_HW_VER;
            data[index + 2] = (Byte)hwVersion;
            data[index + 3] = (Byte)(hwVersion >> 8);
            data[index + 4] = (Byte)(hwVersion >> 16);
            data[index + 5] = (Byte)(hwVersion >> 24);
            index += (1 + data[index]);

            //appVersion
            if (hasAppVersion) {
                data[index] = 5;
                data[index + 1] = (Byte)DfuInitPb.PB_INIT_FW_VER;
                data[index + 2] = (Byte)appVersion;
                data[index + 3] = (Byte)(appVersion >> 8);
                data[index + 4] = (Byte)(appVersion >> 16);
                data[index + 5] = (Byte)(appVersion >> 24);
                index += (1 + data[index]);
            }

            //sdReq
            if (hasSdReq) {
                for (int i = 0; i < sdReqCnt; i++) {
                    data[index] = 5;
                    data[index + 1] = (Byte)DfuInitPb.PB_INIT_SD_FWID;
                    data[index + 2] = (Byte)sdFwIdReq[i];
                    data[index + 3] = (Byte)(sdFwIdReq[i] >> 8);
                    data[index + 4] = (Byte)(sdFwIdReq[i] >> 16);
                    data[index + 5] = (Byte)(sdFwIdReq[i] >> 24);
                    index += (1 + data[index]);
                }
            }

            // Unlike the unsigned image, this count includes the 68-byte signature record.
            length = index;
            byte[] array = new byte[index];
            Array.Copy(data, array, index);

            return array;
        }

        /// <summary>
        /// Replacing the array does not reset sdReqCnt or set hasSdReq, so which IDs get emitted
        /// still follows the earlier UpdateSdReq calls.
        /// </summary>
        public UInt32[] SdFwidReq {
            get {
                return sdFwIdReq;
            }

            set {
                sdFwIdReq = value;
            }
        }

        /// <summary>
        /// This setter, like HwVersion's, changes the value but not its has-flag. A serializer only
        /// emits the value, or accepts the hardware version as present, after the matching Update
        /// method has run.
        /// </summary>
        public UInt32 AppVersion {
            get {
                return appVersion;
            }

            set {
                appVersion = value;
            }
        }

        public UInt32 HwVersion {
            get {
                return hwVersion;
            }

            set {
                hwVersion = value;
            }
        }

        public Int32 CmdSize {
            get {
                return cmdSize;
            }

            set {
                cmdSize = value;
            }
        }
        /// <summary>
        /// Each serializer call sets this value, and a call that fails the flag check resets it to
        /// 0.
        /// </summary>
        public int Length {
            get {
                return length;
            }

            set {
                length = value;
            }
        }

        #endregion Methods

        #region Field

        /// <summary>
        /// Presence flags the serializers consult; each Update method sets its own flag, and
        /// nothing here clears them.
        /// </summary>
        private Boolean hasSigned;
        private Boolean hasHash;
        private Boolean hasCrc32;
        private Boolean hasDfuType;

        private Boolean hasAppSize;
        private Boolean hasSdSize;
        private Boolean hasBlSize;

        private Boolean hasSdReq;

        private Boolean hasAppVersion;
        private Boolean hasHwVersion;

        //sig
        private Byte[] Signature;
        private DfuInitSignType SignType;

        //hash
        private Byte[] hash;
        private DfuInitHashType HashType;

        //crc32
        private UInt32 crc32;
        private Boolean hasEncryptCrc32;
        private UInt32 encryptCrc32;

        //dfuType
        private DFUType DfuType;

        //fw size
        private UInt32 appSize;
        private UInt32 SdSize;
        private UInt32 BlSize;

        //sd req
        private Int32 sdReqCnt;
        /// <summary>
        /// The slots in use are counted by sdReqCnt, not by the array length.
        /// </summary>
        private UInt32[] sdFwIdReq;

        //ver
        private UInt32 appVersion;
        private UInt32 hwVersion;
        private Int32 length;
        private Int32 cmdSize;

        #endregion Field
    }
}
