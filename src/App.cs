/*
 * Windows Forms tool that turns firmware HEX files into two outputs: a signed, AES-encrypted
 * update package, and one production HEX merged from application, softdevice, bootloader, a
 * generated bootloader-settings block and an optional factory config. The update path runs
 * StartToGenerateUpdateFile, then CheckApplicationInformation, GetFirmwareConfig and
 * FinalGenerateFiles, which converts, encrypts, decrypts, signs and zips. These steps share the
 * static DFU.Dfu.initCommand and the appVersion field, so GetFirmwareConfig must rebuild the
 * packet before EccSignFile adds sizes, CRCs, hash and signature. The production path runs the
 * update path first, then merges through mergehex.exe started by cmd.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;


namespace HexTools
{
    /// <summary>
    /// Main window. Every operation runs inside a UI event handler, and progress is reported by
    /// adding lines to listBoxLog, so many methods both log a failure and return false.
    /// </summary>
    public class App : Form
    {

#region App Init

        /// <summary>
        /// Only builds the designer controls; settings, status texts and the double-click handlers
        /// are attached later in App_Shown, so none of them are in place during construction.
        /// </summary>
        public App()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setup is deferred to the Shown event, which fires after the window is first displayed,
        /// so loading settings and querying the DLL and mergehex versions happen with the form
        /// already on screen.
        /// </summary>
        private void App_Load(object sender, EventArgs e)
        {
            Shown += App_Shown;
        }

        /// <summary>
        /// Settings are loaded before the double-click handlers are hooked, so the path boxes and
        /// active tab are filled from the saved config first; Prepare is the first call into the
        /// native DLL, so a DLL that cannot be loaded fails here.
        /// </summary>
        private void App_Shown(object sender, EventArgs e)
        {
            // 读取程序配置
            LoadApplicationSettings();
            // 初始化界面
            Prepare();
            // 生产应用程序选项初始化
            AppHexFileProcessInit();
            // 生成升级文件初始化
            UpdateFileGenerateInit();
        }
        // 初始化界面控件
        private void Prepare()
        {
            uint cryptoDllVersion = DLL.CppDLL.CryptoDLLVersion();
            toolStripStatusLabelDllVersion.Text = "dll version:" + Utilities.UtilHelper.Uint32ToVersion(cryptoDllVersion);
            // The mergehex -v output is shown in the status bar with every CRLF removed so it fits
            // on one label line; the text is whatever the tool printed to standard output.
            toolStripStatusLabelMergeHexVersion.Text = GetMergeHexExecuteVersion().Replace("\r\n", "");
        }
        
        // 生成出厂合并文件
        private void ButtonConvert_Click(object sender, EventArgs e)
        {
            // The two 80-character separator lines bracket one production run; because LogToView
            // inserts at the top, the closing line ends up above that run's messages.
            LogToView(new String('=', 80), true);
            AppProductionFileGenerateProcess();
            LogToView(new String('=', 80),true);
        }
        #endregion //App Init

#region App Common

        // listBoxLog 填入数据
        private void LogToView(string str, bool timestamp)
        {
            // Entries are inserted at index 0, so the newest message is always the first row; with
            // timestamp set, the local time in HH:mm:ss.ffff form followed by a colon and two
            // spaces is prepended.
            if (timestamp)
            {
                listBoxLog.Items.Insert(0, System.DateTime.Now.ToString("HH:mm:ss.ffff:  ") + str);
            }
            else
            {
                listBoxLog.Items.Insert(0, str);
            }
        }

#endregion // Common

#region Update Generate

        /// <summary>
        /// 选择文件
        /// </summary>
        private void UpdateFileGenerateInit()
        {
            // The only setup for the update tab is hooking the double-click on its file box; the
            // box is read-only, so double-click is how a path gets into it besides saved settings.
            ToAppExeInit();
        }

        #region To exe Common

        private void TextBoxUpdateFile1_DoubleClick(object sender, EventArgs e)
        {
            // An empty result is treated as no selection; any other path is shown and processed at
            // once, so choosing a file already produces the whole update package.
            string fileName = Utilities.FilesHelper.SelectFile();
            if (fileName != string.Empty)
            {
                textBoxUpdateFile1.Text = fileName;         // 显示文件地址
                StartToGenerateUpdateFile(fileName,true);   // 开始处理（HEX文件进行固件头分析获得固件规格）
            }
        }

        /// <summary>
        /// 开始生成文件
        /// </summary>
        private void MergeFileStart_Click(object sender, EventArgs e)
        {
            // Convert re-runs the full generation on whatever path the box holds, which comes from
            // a double-click or from the loaded settings.
            string fileName = textBoxUpdateFile1.Text;
            if (fileName != string.Empty)
            {
                StartToGenerateUpdateFile(fileName, true);
            }
        }
        
        private void CheckBoxUpdate_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void SaveIniToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveApplicationSettings();
        }

        private void CopyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Text.StringBuilder content = new System.Text.StringBuilder();
            // SelectedItems follow list order, so the copied text is newest-first; each line ends
            // with a space and CRLF.
            for(int i = 0; i < listBoxLog.SelectedItems.Count ; i++)
            {
                content.Append(string.Format("{0} \r\n", listBoxLog.SelectedItems[i]));        
            }
            // Clipboard.SetText throws for an empty string, so nothing is copied when no rows are
            // selected.
            if (content.Length > 0)
            {
                Clipboard.SetText(content.ToString());
            }
        }

        private void ClearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            listBoxLog.Items.Clear();
        }

        private void PreferenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each of these menu items opens its dialog modally; the main window waits until the
            // dialog is closed.
            Device.DevSetView devSetView = new Device.DevSetView();
            devSetView.ShowDialog();
        }

        private void AES128ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Crypto.AESView aes128view = new Crypto.AESView();
            aes128view.ShowDialog();
        }

        /// <summary>
        /// ECC下载
        /// generate a set of keys
        /// </summary>
        private void ECCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Crypto.ECCView eccview = new Crypto.ECCView();
            eccview.ShowDialog();
        }

        // 生产使用文件
        private void MergeToProductionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Tab index 1 is the production page and 0 the update page, the same mapping
            // SaveApplicationSettings and LoadApplicationSettings use.
            tabControl1.SelectedIndex = 1;
        }

        // 生成升级包
        private void GenerateUpdateFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedIndex = 0;
        }

        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox1 about = new AboutBox1();
            about.ShowDialog();
        }

        // 关闭时保存设置
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Settings are saved before base.OnFormClosing raises FormClosing, so they are written
            // even if a handler of that event later cancels the close.
            SaveApplicationSettings();
            base.OnFormClosing(e);
        }

        private void ButtonHexToBin_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "文本文件|*.*|hex文件|*.hex|所有文件|*.*";
            dialog.RestoreDirectory = true;
            // FilterIndex is 1-based, so this picks the first filter pair, which matches every
            // file.
            dialog.FilterIndex = 1;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = dialog.FileName;
                string dirPath = System.IO.Path.GetDirectoryName(fileName);
                string fileN = System.IO.Path.GetFileNameWithoutExtension(fileName);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                // The binary is written beside the source with the same base name, e.g.
                // C:\fw\app.hex gives C:\fw\app.bin; an existing file of that name is deleted
                // first.
                string binfilename = dirPath + "\\" + fileN + ".bin";
                if (File.Exists(binfilename)) { File.Delete(binfilename); }
                if (!new Utilities.InterHEX().ToBin(fileName, binfilename))
                {
                    LogToView("Hex 转 Bin文件失败", true);
                    return;
                }
                LogToView("Hex 转 Bin文件：" + binfilename, true);
            }
        }
        #endregion

        /// <summary>
        /// 自动分析固件包信息
        /// </summary>
        private bool CheckApplicationInformation(string filename)
        {
            // Reading the info converts the whole HEX to a temporary binary and, as a side effect,
            // updates the addresses held in DfuConfig before the fields below are filled.
            DFU.AppFwInfo_t obj = GetAppBlFileInformation(DFU.DFUType.Application, filename);
            if (obj.valid == false)
            {
                return false;
            }
            else
            {
                // 更新界面信息
                textBoxUpdateSdVersion.Text = obj.SdFwVersionString();
                textBoxUpdateSdFwid.Text = obj.SdFwidString();
                comboBoxUpdateHw.Text = obj.HwPlatformString();
                textBoxUpdateFwVersion.Text = obj.FwVersionString();
                // The read-only size box accepts up to 4294967295, the value of its designer
                // Maximum, whose lowest 32 bits are all ones.
                numericUpDownAppSize.Value = obj.FW_SIZE;
                // Time is shown before date, separated by one space.
                textBoxUpdateSrcFileDatetime.Text = string.Format("{0} {1}", obj.TIME, obj.DATE);
                return true;
            }
        }


        /// <summary>
        /// 获取软件组合ID
        /// </summary>
        /// <returns> if success return UInt[] value (1~4) elements </returns>
        protected UInt32[] SdFwIdReq(string fwid)
        {
            try
            {
                // Each space-separated token is parsed as hex, e.g. "A8 B0" gives {0xA8, 0xB0};
                // more than four tokens returns null, and a token that is not hex or exceeds 32
                // bits throws inside the try, so the catch returns null.
                string[] strSrc = fwid.Split(' ');
                if (strSrc.Length == 0 || strSrc.Length > 4)
                    return null;
                UInt32[] fwidreq = new UInt32[strSrc.Length];
                int i = 0;
                foreach (string s in strSrc)
                {
                    fwidreq[i] = Convert.ToUInt32(s, 16);
                    i++;
                }
                return fwidreq;
            }
            catch 
            {
                return null;
            }
        }

        /// <summary>
        /// 根据要求获取固件信息
        /// </summary>
        private bool GetFirmwareConfig()
        {
            // Reads the version, hardware and FWID fields back from the UI. A version string that
            // VersionStringToUInt32 maps to UInt32.MaxValue counts as invalid; the hardware text
            // is parsed as decimal, e.g. "52"; a parse exception is logged and returns false.
            try
            {
                // The shared packet is replaced before any validation, so a failed call leaves a
                // fresh packet rather than the one from the previous run; appVersion is also
                // assigned before the checks and keeps its value on failure.
                DFU.Dfu.initCommand = new DFU.DfuInitPacket(false);
                appVersion = Utilities.UtilHelper.VersionStringToUInt32(textBoxUpdateFwVersion.Text);
                UInt32 hwPlatform = Convert.ToUInt32(comboBoxUpdateHw.Text);
                UInt32[] fwid = SdFwIdReq(textBoxUpdateSdFwid.Text);
                if (appVersion == UInt32.MaxValue)
                {
                    return false;
                }
                else if (fwid == null)
                {
                    return false;
                }
                else
                {
                    DFU.Dfu.initCommand = new DFU.DfuInitPacket(false);
                    DFU.Dfu.initCommand.UpdateAppVersion(appVersion);
                    DFU.Dfu.initCommand.UpdateHwVersion(hwPlatform);
                    foreach (UInt32 value in fwid)
                    {
                        // Each FWID token becomes its own entry in the packet's softdevice
                        // requirement list, in the order typed.
                        DFU.Dfu.initCommand.UpdateSdReq(value);
                    }
                    // Bootloader and softdevice sizes are set to 0 here; only the application
                    // size, CRCs, hash and signature are added later by EccSignFile.
                    DFU.Dfu.initCommand.UpdateBlSize(0x00);
                    DFU.Dfu.initCommand.UpdateSdSize(0x00);

                    // 日志输出 
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(string.Format("[App Version] = {0:X8},   ", appVersion));
                    sb.Append(string.Format("[Hw Version] = {0},   ", hwPlatform));
                    sb.Append("[FWID]: ");
                    foreach (UInt32 value in fwid)
                    {
                        // {0:X2} pads to at least two hex digits, so 0x1 logs as "01" and 0xA8 as
                        // "A8".
                        sb.Append(string.Format("{0:X2} ", value));
                    }
                    LogToView(sb.ToString(), false);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogToView(string.Format("固件配置信息有误：{0}", ex.Message), true);
                return false;
            }

        }

        /// <summary>
        /// AES加密文件 
        /// </summary>
        /// <param name="srcFile">源文件</param>
        /// <param name="targFile">目标文件</param>
        protected bool AesEncryptFile(string srcFile, string targFile)
        {
            // Encrypts in 16-byte reads with the native AES functions and always writes 16 output
            // bytes per read, so the output is a multiple of 16: a 100-byte file gives six full
            // reads and one 4-byte read, 112 bytes in all.
            FileStream fsOriFile = new System.IO.FileStream(srcFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            // OpenOrCreate does not truncate an existing file, which is why FinalGenerateFiles
            // deletes the target before calling.
            FileStream fsOutputBin = new System.IO.FileStream(targFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
            BinaryWriter writeBinFile = new System.IO.BinaryWriter(fsOutputBin);
            BinaryReader readBinFile = new System.IO.BinaryReader(fsOriFile);

            // Change key here.
            DLL.CppDLL.AES128ResetKeys(DFU.DfuConfig.AESCryptoKey, DFU.DfuConfig.AESCryptoIV);
            // The key itself is masked in the log, while the IV is printed in hex.
            LogToView("AES Crypto Key:  ********", true);
            LogToView(string.Format("AES IV Key:      {0}", Utilities.UtilHelper.HexArray2Str(DFU.DfuConfig.AESCryptoIV)), true);
            int ReadLengthInOneTime = 0;
            byte[] readBytes = new byte[16];
            byte[] encryptBytes = new byte[16];
            while (true)
            {
                ReadLengthInOneTime = readBinFile.Read(readBytes, 0, 16);
                // A zero-length read marks end of file; an empty source produces an empty output.
                if (ReadLengthInOneTime == 0)
                    break;
                DLL.CppDLL.AES128Encrpyt(encryptBytes, readBytes, (UInt32)ReadLengthInOneTime);
                writeBinFile.Write(encryptBytes, 0, 16);
            }

            readBinFile.Close();
            writeBinFile.Close();
            fsOutputBin.Close();
            fsOriFile.Close();
            return true;
        }

        /// <summary>
        /// AES解密文件 
        /// </summary>
        /// <param name="srcFile">源文件</param>
        /// <param name="targFile">目标文件</param>
        protected bool AesDecryptFile(string srcFile, string targFile)
        {
            // Decrypts in 256-byte reads after resetting the same key and IV, so decryption starts
            // from the state encryption began with.
            FileStream fsOriFile = new System.IO.FileStream(srcFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            FileStream fsOutputBin = new System.IO.FileStream(targFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
            BinaryWriter writeBinFile = new System.IO.BinaryWriter(fsOutputBin);
            BinaryReader readBinFile = new System.IO.BinaryReader(fsOriFile);
            DLL.CppDLL.AES128ResetKeys(DFU.DfuConfig.AESCryptoKey, DFU.DfuConfig.AESCryptoIV);


            int ReadLengthInOneTime = 0;
            byte[] readBytes = new byte[256];
            byte[] decryptBytes = new byte[256];
            while (true)
            {
                ReadLengthInOneTime = readBinFile.Read(readBytes, 0, 256);
                if (ReadLengthInOneTime == 0)
                    break;
                // The byte count is rounded up to a multiple of 16: a final read of 100 becomes
                // (100 + 15) / 16 * 16 = 112, while a full 256 stays 256. Input produced by
                // AesEncryptFile is already a multiple of 16, so its reads are unchanged.
                ReadLengthInOneTime = (ReadLengthInOneTime + 15) / 16 * 16; // 字节对齐
                DLL.CppDLL.AES128Decrypt(decryptBytes, readBytes, (UInt32)ReadLengthInOneTime);
                writeBinFile.Write(decryptBytes, 0, ReadLengthInOneTime);

            }

            readBinFile.Close();
            writeBinFile.Close();
            fsOutputBin.Close();
            fsOriFile.Close();
            return true;
        }


        /// <summary>
        /// ECC为固件签名
        /// </summary>
        /// <param name="srcFile">bin文件地址</param>
        protected bool EccSignFile(string srcFile, string encryptedFile, string targFile)
        {
            // srcFile is the decrypted round-trip file and encryptedFile the package payload:
            // size, CRC and SHA-256 come from the plaintext, plus a separate CRC of the
            // ciphertext. All fields must be set before UnsignedByteArray below, because the
            // signature covers those packet bytes.
            UInt32 fileSize = (UInt32)Utilities.FilesHelper.GetFileSize(srcFile);
            UInt32 crc32 = Utilities.FilesHelper.BinFileCrc32(srcFile);
            UInt32 crc32encry = Utilities.FilesHelper.BinFileCrc32(encryptedFile);
            byte[] hash = Utilities.FilesHelper.GetFileHash256(srcFile);
            DFU.Dfu.initCommand.UpdateAppSize(fileSize);
            DFU.Dfu.initCommand.UpdateCrc32(crc32);
            DFU.Dfu.initCommand.UpdateEncryptCrc32(crc32encry);
            DFU.Dfu.initCommand.UpdateHash(hash, DFU.DfuInitHashType.DFU_HASH_TYPE_SHA256);
            DFU.Dfu.initCommand.UpdateDfuType(DFU.DFUType.Application); // 应用程序
            string dmp = string.Format("AppSize = {0} Bytes, Crc = {1:X8}", fileSize, crc32);
            LogToView(dmp, true);
            dmp = string.Format("xx HASH: {0}", Utilities.UtilHelper.HexArray2Str(hash));
            LogToView(dmp, true);

            byte[] sig = new byte[64];
            byte[] hash_init = new byte[32];
            byte[] initPacket = DFU.Dfu.initCommand.UnsignedByteArray();
            // The 32-byte SHA-256 of the unsigned packet is what gets signed, not the firmware
            // hash directly.
            DLL.CppDLL.sha256_compute(initPacket, initPacket.Length, hash_init);
            LogToView(string.Format("初始化包Hash: {0}", Utilities.UtilHelper.HexArray2Str(hash_init)), true);

            // ECC签名
            byte[] pub = new byte[64];
            // The 64-byte public key is derived from the configured private key only to check each
            // signature locally.
            DLL.CppDLL.uEccComputePublicKey(DFU.DfuConfig.uECCPrivKey, pub);
            int tryCount;
            // Up to three sign attempts; the loop breaks on the first signature that both signs
            // and verifies, so tryCount reaches 3 only when all three fail.
            for (tryCount = 0; tryCount < 3; tryCount++)// try three time to validate signed value
            {
                if (DLL.CppDLL.uEccSign(DFU.DfuConfig.uECCPrivKey, hash_init, hash_init.Length, sig))
                {
                    if (DLL.CppDLL.uEccVerify(pub, hash_init, hash_init.Length, sig))
                    {
                        break;
                    }
                }
            }
            if (tryCount >= 3) // fail 
            {
                LogToView("使用ECC进行签名时校验出错", true);
                return false;
            }
            // The signature is added only after it has verified; the .dat file then holds
            // SignedByteArray truncated or sized to initCommand.Length bytes.
            DFU.Dfu.initCommand.UpdateSignature(sig, DFU.DfuInitSignType.DFU_SIGNATURE_TYPE_ECDSA_P256_SHA256);
            LogToView(string.Format("初始化包sig ECC: {0}", Utilities.UtilHelper.HexArray2Str(sig)), true);
            Utilities.FilesHelper.WriteBinaryFile(DFU.Dfu.initCommand.SignedByteArray(), DFU.Dfu.initCommand.Length, targFile);

            LogToView("使用ECC进行签名, 成功", true);
            LogToView(string.Format("配置文件路径：{0}", targFile), true);
            return true;
        }

        /// <summary>
        /// 生成升级所需的固件文件
        /// </summary>
        protected bool FinalGenerateFiles(string srcFile, string version)
        {
            if (File.Exists(srcFile) == false)
            {
                return false;
            }
            string dirN = System.IO.Path.GetDirectoryName(srcFile);
            string fileN = System.IO.Path.GetFileNameWithoutExtension(srcFile);
            fileN += "_V";
            fileN += version;
            string dirPath = dirN + "\\" + fileN + "\\";
            string tmpPath = dirPath + "xxx\\";

            // 复制原始文件
            string srcNewFileName = dirPath + fileN + ".hex";
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            if (File.Exists(srcNewFileName)) { File.Delete(srcNewFileName); }

            // A copy of the source HEX is kept beside the package; any earlier copy is deleted
            // first because File.Copy without overwrite throws if the target exists.
            File.Copy(srcFile, srcNewFileName);

            if (!Directory.Exists(tmpPath))
            {
                Directory.CreateDirectory(tmpPath);
            }
            //.1 在dir目录生成bin和hex文件
            string binfilename = tmpPath + fileN + ".bin";
            if (!new Utilities.InterHEX().ToBin(srcFile, binfilename))
            {
                LogToView("Hex 转 Bin文件失败", true);
                return false;
            }
            LogToView("Hex 转 Bin文件：" + binfilename, true);

            //.2 重新复制生成aes加密文件
            string encTarFileName = tmpPath + fileN + ".encrypted";
            if (File.Exists(encTarFileName)) { File.Delete(encTarFileName); }

            // The encrypted file is the payload; decrypting it again gives the exact bytes a
            // receiver would recover, including the padding to 16, and those are what EccSignFile
            // measures and signs.
            AesEncryptFile(binfilename, encTarFileName);
            LogToView("已加密文件：" + encTarFileName, true);

            //.4 AES解密文件, 并重新复制生成aes解密文件
            string decTarFileName = tmpPath + fileN + ".decrypted";
            if (File.Exists(decTarFileName)) { File.Delete(decTarFileName); }

            AesDecryptFile(encTarFileName, decTarFileName);
            LogToView("重新解密文件：" + decTarFileName, true);

            //.5 ECC签名, BootFrimare
            string signFileName = tmpPath + fileN + ".dat";
            if (!EccSignFile(decTarFileName, encTarFileName, signFileName))
            {
                LogToView("固件进行签名时出错", true);
                return false;
            }
            LogToView("初始化包签名OK", true);

            //.6 生成升级用的固件包
            List<string> fileList = new List<string>();
            // The package holds only the signed .dat and the .encrypted payload; the plain binary
            // and decrypted file stay in the scratch folder.
            fileList.Add(signFileName);
            fileList.Add(encTarFileName);

            string zipFile = tmpPath + fileN + ".zip";
            Utilities.ZipHelper.ZipFiles(fileList, zipFile, 0, "For Device Firmware Update");
            LogToView(string.Format("生成升级固件包{0}", zipFile), true);
            string zipFileCpy = dirPath + fileN + ".zip";
            if (File.Exists(zipFileCpy)) { File.Delete(zipFileCpy); }
            // The zip is copied out before the scratch folder is deleted recursively, so only the
            // HEX copy and the zip remain in the version folder.
            File.Copy(zipFile, zipFileCpy);

            // 删除中间文件
            File.Delete(signFileName);
            if (Directory.Exists(tmpPath))
            {
                Directory.Delete(tmpPath, true);
            }
            return true;
        }

        /// <summary>
        /// 获取Softdevice相关信息
        /// </summary>
        /// <param name="filename">HEX文件</param>
        /// <returns>Softdevice固件相关信息</returns>
        private DFU.SoftDeviceInfo_t GetSoftdeviceInformation(string filename)
        {
            Utilities.InterHEX hexTool = new Utilities.InterHEX();
            // The softdevice info block is read straight from the HEX at the softdevice start
            // address plus the info offset; if nothing is read, a default-constructed info is
            // returned, which callers test through Valid.
            UInt32 from = DFU.DfuConfig.SdStartAddress + DFU.S_dfu_setting.sdInfoOffset;
            byte[] data = hexTool.ReadDataFrom(filename, from, DFU.S_dfu_setting.SD_INFO_SIZE);
            if (data != null)
                return DFU.S_dfu_setting.SdInfoDecode(data);
            else
                return new DFU.SoftDeviceInfo_t();
        }

        /// <summary>
        /// 获取Application/Bootloader固件相关信息
        /// </summary>
        private DFU.AppFwInfo_t GetAppBlFileInformation(DFU.DFUType type, string filePath)
        {
            // Starts from an info built with false, which callers test through valid; it is
            // returned as is when HEX conversion fails or the block cannot be read.
            DFU.AppFwInfo_t rtn = new DFU.AppFwInfo_t(false);
            Utilities.InterHEX hexTool = new Utilities.InterHEX();
            switch (type)
            {
                case DFU.DFUType.Application:   // app
                    {
                        byte[] data;
                        // tmpFw.bin is a relative path, so it lands in the current working
                        // directory and is overwritten and deleted on each call.
                        string tempBinFile = "tmpFw.bin";
                        if (!hexTool.ToBin(filePath, tempBinFile))
                        {
                            return rtn;
                        }
                        data = Utilities.FilesHelper.ReadBinaryFile(tempBinFile, (int)DFU.S_dfu_setting.applInfoOffset, DFU.S_dfu_setting.APP_INFO_SIZE);// 读取 Booloader注册信息
                        System.IO.File.Delete(tempBinFile);
                        if (data != null)
                        {
                            rtn = DFU.S_dfu_setting.ApplInfoDecode(data);
                            // Decoding also reconfigures DfuConfig's addresses, so selecting an
                            // application file changes addresses used by later settings and merge
                            // steps.
                            DFU.DfuConfig.SetAddress(rtn);
                        }
                    }
                    break;
                case DFU.DFUType.Bootloader:    // bootload
                    {
                        byte[] data;
                        string tempBinFile = "tmpFw.bin";
                        if (!hexTool.ToBin(filePath, tempBinFile))
                        {
                            return rtn;
                        }
                        data = Utilities.FilesHelper.ReadBinaryFile(tempBinFile, (int)DFU.S_dfu_setting.blInfoOffset, DFU.S_dfu_setting.APP_INFO_SIZE);// 读取 Booloader注册信息
                        System.IO.File.Delete(tempBinFile);
                        if (data != null)
                        {
                            // For a bootloader the addresses are set from the softdevice FWID in
                            // its info block instead of from the whole record.
                            rtn = DFU.S_dfu_setting.BlInfoDecode(data);
                            // 地址重新定义
                            DFU.DfuConfig.SetAddress(rtn.SD_FWID);
                        }
                        else { }
                    }
                    break;

            }
            return rtn;
        }
        
        /// <summary>
        /// 调用MergeHex.exe
        /// </summary>
        protected string ProcessMergeHexCommand(string command)
        {
            // Runs mergehex.exe through cmd /c with the given arguments and returns its standard
            // output; standard error is not redirected, so tool errors do not appear in the
            // returned text.
            System.Diagnostics.Process proc = new System.Diagnostics.Process();

            proc.StartInfo.FileName = @"cmd.exe";
            proc.StartInfo.Arguments = @"/c mergehex.exe " + command;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardInput = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = false;
            proc.StartInfo.CreateNoWindow = false;

            proc.Start();
            // Output is read to the end before WaitForExit, so a child that fills the output pipe
            // cannot block while this side waits for it to exit.
            string output = proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            proc.Dispose();
            return output;
        }

        /// <summary>
        /// 或者MergeHex的版本
        /// </summary>
        private string GetMergeHexExecuteVersion()
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();

            proc.StartInfo.FileName = @"cmd.exe";
            // cmd accepts /c directly followed by the command, so this runs mergehex.exe -v with
            // no console window.
            proc.StartInfo.Arguments = @"/cmergehex.exe -v";
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardInput = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = false;
            proc.StartInfo.CreateNoWindow = true;

            proc.Start();
            string output = proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            proc.Dispose();
            return output;
        }

        private string HexFileMerge(string file1,string file2,string mergedFile)
        {
            // Paths are quoted so spaces survive, e.g. -m "a.hex" "b.hex" -o "out.hex".
            string command = String.Format("-m \"{0}\" \"{1}\" -o \"{2}\"", file1, file2, mergedFile);

            return ProcessMergeHexCommand(command);
        }

        /// <summary>
        /// 合成Application固件
        /// </summary>
        protected bool ApplicationFileProcess(string oriFile,string appConfile)
        {
            //1.计算文件大小
            string dirPath = System.IO.Path.GetDirectoryName(oriFile);
            // The temporary binary is written beside the source HEX with its base name, replacing
            // any file already there, and is deleted again at the end.
            string fileN = System.IO.Path.GetFileNameWithoutExtension(oriFile);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            //.1 在dir目录生成bin和hex文件
            string binfilename = Path.Combine(dirPath, fileN + ".bin");
            if (System.IO.File.Exists(binfilename)) { System.IO.File.Delete(binfilename); }
            if (!new Utilities.InterHEX().ToBin(oriFile, binfilename))
            {
                LogToView("Hex 转 Bin文件失败", true);
                return false;
            }
            LogToView("Hex 转 Bin文件：" + binfilename, true);

            // Size and CRC32 of the application binary become the bank 0 image size and CRC in the
            // settings block.
            UInt32 size = (UInt32)Utilities.FilesHelper.GetFileSize(binfilename);
            UInt32 crc32 = Utilities.FilesHelper.BinFileCrc32(binfilename);
            Console.WriteLine("===============");
            Console.WriteLine("AppSize  0x{0:X}", size);
            Console.WriteLine("AppCrc32 0x{0:X}", crc32);

            // App version, settings version and bank code are fixed at 1; the logs below go to the
            // console, not to listBoxLog.
            DFU.DfuHexSetting dfuSetting = new DFU.DfuHexSetting(false);
            dfuSetting.App_version = 0x01;
            dfuSetting.Setting_version = 0x01;
            dfuSetting.Bank0_bank_code = 0x01;
            dfuSetting.Bank0_image_size = size;
            dfuSetting.Bank0_image_crc = crc32;
            Console.WriteLine(string.Format("xx DFU: {0}", Utilities.UtilHelper.HexArray2Str(dfuSetting.RawValue)));

            // The settings bytes are written as a HEX file at DFUSettingAddress;
            // ProductionFileMerge later merges this file with the bootloader.
            new Utilities.InterHEX().ToHexFile(appConfile, DFU.DfuConfig.DFUSettingAddress, dfuSetting.RawValue);
            if (File.Exists(binfilename)) { File.Delete(binfilename); }

            return true;
        }

        protected void SoftdeviceFileProcess(string file)
        {
        }
        protected void BootloaderFileProcess(string file)
        {
        }
        /// <summary>
        /// 配置文件转换为hex
        /// </summary>
        protected void FactoryConfigFileConvProcess(string file, string output)
        {
            // Writes the config file's bytes as HEX at FactoryConfigAddress, deleting an existing
            // output first; any exception is logged and swallowed, so callers cannot tell whether
            // the output was written.
            try
            {
                if (File.Exists(output))
                {
                    File.Delete(output);
                }
                byte[] data = Utilities.FilesHelper.ReadBinaryFile(file, 0, 0);
                new Utilities.InterHEX().ToHexFile(output, DFU.DfuConfig.FactoryConfigAddress, data);
            }
            catch (Exception ex)
            {
                LogToView(string.Format("配置文件转换失败：{0}", ex.Message), true);
            }
        }

        /// <summary>
        /// 生产文件合并
        /// </summary>
        protected void ProductionFileMerge(List<string> files, string finalTarg)
        {
            // Expects exactly five paths in this order: application, softdevice, bootloader,
            // bootloader settings, factory config; any other count returns silently without
            // logging.
            if (files.Count != 5) return;
            string appFile = files[0];
            string sdFile = files[1];
            string bootloaderFile = files[2];
            string bootloaderCfg = files[3];
            string factoryCfg = "";
            // The fifth path is used only when the config checkbox is ticked, so callers still
            // pass five entries when it is not.
            if (checkBoxCfg.Checked) factoryCfg = files[4];

            // GetTempFileName creates each file empty; all three are deleted at the end even when
            // appBootCfg goes unused.
            string appAndSd = Path.GetTempFileName();
            string bootAndBootCfg = Path.GetTempFileName();
            string appBootCfg = Path.GetTempFileName();

            LogToView("合并【Application】 & 【Softdevice】", true);
            // Each merge's mergehex output is logged as a single entry; the merged result is not
            // checked before the next merge.
            LogToView(HexFileMerge(appFile, sdFile, appAndSd), true);
            LogToView("合并【Bootloader】& 【Application-> Boot Configuration】", true);
            LogToView(HexFileMerge(bootloaderFile, bootloaderCfg, bootAndBootCfg), true);
            if (checkBoxCfg.Checked)
            {
                LogToView("合并【Application,Softdevice,Bootloader,Bootloader Settings】", true);
                LogToView(HexFileMerge(appAndSd, bootAndBootCfg, appBootCfg), true);
                LogToView("添加【出厂默认设置】", true);
                // With a factory config there are four merges, the last writing finalTarg; without
                // it, the third merge writes finalTarg directly.
                LogToView(HexFileMerge(appBootCfg, factoryCfg, finalTarg), true);
            }
            else
            {
                LogToView("合并【Application,Softdevice,Bootloader,Bootloader Settings】", true);
                LogToView(HexFileMerge(appAndSd, bootAndBootCfg, finalTarg), true);
            }
            
            LogToView("合并完成", true);
            LogToView(string.Format("烧录文件路径：{0}", finalTarg), true);

            File.Delete(appAndSd);
            File.Delete(bootAndBootCfg);
            File.Delete(appBootCfg);
            return;
        }

        #endregion

#region Data Store

        // 与参数相关事件
        // 保存工具状态信息
        protected void SaveApplicationSettings()
        {
            // Tab 0, the update page, is saved as ToProExe true; LoadApplicationSettings uses the
            // same mapping.
            if (tabControl1.SelectedIndex == 0)
            {
                DFU.DfuConfig.ToProExe = true;
            }
            else
            {
                DFU.DfuConfig.ToProExe = false;
            }
            DFU.DfuConfig.AppFilePath = textBoxPathApp.Text;
            DFU.DfuConfig.SdFilePath = textBoxPathSd.Text;
            DFU.DfuConfig.BlFilePath = textBoxPathBl.Text;
            DFU.DfuConfig.CfgFilePath = textBoxPathConf.Text;
            DFU.DfuConfig.hasCfgFile = checkBoxCfg.Checked;
            DFU.DfuConfig.dfuType = DFU.DFUType.Application;
            // Only the first update-target slot is stored and restored.
            DFU.DfuConfig.targetFile[0] = textBoxUpdateFile1.Text;
            
            string filename = DFU.DfuConfig.SaveConfig();
            LogToView(string.Format("保存设置成功：{0}", filename), true);
        }
        
        // 读取工具状态信息
        protected void LoadApplicationSettings()
        {
            // A DfuConfig instance is created and discarded before InitConfig; the values then
            // read are the static ones InitConfig fills.
            new DFU.DfuConfig();
            DFU.DfuConfig.InitConfig();
            // An empty saved application path leaves the box's current text, while the other boxes
            // are overwritten even with empty values.
            if(DFU.DfuConfig.AppFilePath != string.Empty)
                textBoxPathApp.Text = DFU.DfuConfig.AppFilePath;
            textBoxPathSd.Text = DFU.DfuConfig.SdFilePath;
            textBoxPathBl.Text = DFU.DfuConfig.BlFilePath;
            textBoxPathConf.Text = DFU.DfuConfig.CfgFilePath;
            checkBoxCfg.Checked = DFU.DfuConfig.hasCfgFile;
            textBoxUpdateFile1.Text = DFU.DfuConfig.targetFile[0];
            if (DFU.DfuConfig.ToProExe)
            {
                tabControl1.SelectedIndex = 0;
            }
            else
            {
                tabControl1.SelectedIndex = 1;
            }
        }
        /// <summary>
        /// 注册文件文本双击事件
        /// </summary>
        private void AppHexFileProcessInit()
        {
            // The path boxes are read-only, so these double-click handlers are how their paths get
            // chosen; they are attached once, when the form is first shown.
            textBoxPathApp.DoubleClick += TextBoxPathApp_DoubleClick;
            textBoxPathBl.DoubleClick  += TextBoxPathBl_DoubleClick;
            textBoxPathSd.DoubleClick  += TextBoxPathSd_DoubleClick;
            textBoxPathConf.DoubleClick += TextBoxPathConf_DoubleClick;
        }

        private void TextBoxPathConf_DoubleClick(object sender, EventArgs e)
        {
            // Choosing a .cfg file immediately writes a sibling .hex conversion, while the box
            // keeps the .cfg path; the extension test is exact, so ".CFG" is not converted here.
            string filename = Utilities.FilesHelper.SelectFile("Config File|*.cfg|Hex File|*.hex"); // 选择文件
            if (filename != string.Empty)
            {
                textBoxPathConf.Text = filename;
                if (Path.GetExtension(filename) == ".cfg")
                {
                    string newfilename = Path.ChangeExtension(filename, ".hex");
                    FactoryConfigFileConvProcess(textBoxPathConf.Text, newfilename);
                }
                else { }
            }
        }

        /// <summary>
        /// 协议栈文件
        /// </summary>
        private void TextBoxPathSd_DoubleClick(object sender, EventArgs e)
        {
            string filename = Utilities.FilesHelper.SelectFile(); // 选择文件
            if (filename != string.Empty)
            {
                
                // The red or white background marks whether a softdevice info block was
                // recognised; the path is stored either way, so the production merge still accepts
                // an unrecognised file.
                DFU.SoftDeviceInfo_t sdInfo = GetSoftdeviceInformation(filename);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (!sdInfo.Valid)
                {
                    textBoxPathSd.BackColor = System.Drawing.Color.Red;
                    sb.Append("该[Softdevice]中无法识别到有效的信息");
                }
                else
                {
                    textBoxPathSd.BackColor = System.Drawing.Color.White;
                    sb.Append(string.Format("[size]:{0}, [version]:{1}, [fwid]:{2}", sdInfo.Size, sdInfo.VersionToString, sdInfo.Fwid));
                }
                LogToView(sb.ToString(), true);
                textBoxPathSd.Text = filename;
            }
        }

        /// <summary>
        /// 引导程序
        /// </summary>
        private void TextBoxPathBl_DoubleClick(object sender, EventArgs e)
        {
            string filename = Utilities.FilesHelper.SelectFile(); // 选择文件
            if (filename != string.Empty)
            {
                // Unlike the application handler, this stores the result in the form's appfw
                // field.
                appfw = GetAppBlFileInformation(DFU.DFUType.Bootloader, filename);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (!appfw.valid)
                {
                    textBoxPathBl.BackColor = System.Drawing.Color.Red;
                    sb.Append("该[Bootloader]中无法识别到有效的信息");
                }
                else
                {
                    textBoxPathBl.BackColor = System.Drawing.Color.White;
                    sb.Append(string.Format("[app version]: {0}, [app size]: {1} \r\n", appfw.FwVersionString(), appfw.FW_SIZE));
                    sb.Append(string.Format("[sd version]: {0}, [fwid(hex)]:{1} \r\n", appfw.SdFwVersionString(), appfw.SdFwidString()));
                    sb.Append(string.Format("[hw platform]:{0}, [datetime]: {1} {2} \r\n", appfw.HwPlatformString(), appfw.TIME, appfw.DATE));
                }
                LogToView(sb.ToString(), true);
                textBoxPathBl.Text = filename;
            }
        }

        private void TextBoxPathApp_DoubleClick(object sender, EventArgs e)
        {
            string filename = Utilities.FilesHelper.SelectFile(); // 选择文件
            if (filename != string.Empty)
            {
                // This local appfw shadows the form field, so selecting an application does not
                // change the field.
                DFU.AppFwInfo_t appfw = GetAppBlFileInformation(DFU.DFUType.Application, filename);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (!appfw.valid)
                {
                    textBoxPathApp.BackColor = System.Drawing.Color.Red;
                    sb.Append("该[Application]中无法识别到有效的信息");
                }
                else
                {
                    textBoxPathApp.BackColor = System.Drawing.Color.White;
                    sb.Append(string.Format("[app version]: {0}, [app size]: {1} \r\n", appfw.FwVersionString(), appfw.FW_SIZE));
                    sb.Append(string.Format("[sd version]: {0}, [fwid(hex)]:{1} \r\n", appfw.SdFwVersionString(), appfw.SdFwidString()));
                    sb.Append(string.Format("[hw platform]:{0}, [datetime]: {1} {2} \r\n", appfw.HwPlatformString(), appfw.TIME, appfw.DATE));
                }
                LogToView(sb.ToString(), true);
                textBoxPathApp.Text = filename;
            }
        }


        protected void ApplicationFileValidate(string applicationFile)
        { 
        }

        protected void SoftdeviceFileValidate(string softdeviceFile)
        { 
        }

        protected void BootloaderFileValidate(string bootloaderFile)
        { 
        }

        protected void ConfigurateFileValidate(string configurateFile)
        { 
        }

        /// <summary>
        /// 生产文件
        /// </summary>
        private void AppProductionFileGenerateProcess()
        {
            //检查 application Limit , softdevice, Bootloader
            if (!File.Exists(textBoxPathApp.Text) || !File.Exists(textBoxPathBl.Text) || !File.Exists(textBoxPathSd.Text))
            {
                // All three main inputs must exist; the config file is required only when the
                // checkbox is ticked.
                Utilities.AlertHelper.ErrorInfo("请选择文件后再重新开始");
                return;
            }
            if (checkBoxCfg.Checked && !File.Exists(textBoxPathConf.Text))
            {
                Utilities.AlertHelper.ErrorInfo("配置文件未选择或已经不存在");
                return;
            }
            string file1 = textBoxPathApp.Text;
            if (file1 != string.Empty)  // 输入文件
            {
                StartToGenerateUpdateFile(file1, true); // 为了验证固件参数
            }

            string dirN = System.IO.Path.GetDirectoryName(textBoxPathApp.Text);
            string fileN = System.IO.Path.GetFileNameWithoutExtension(textBoxPathApp.Text);
            fileN += "_V";
            fileN += FwVersionString(appVersion);
            string dirPath = dirN + "\\" + fileN + "\\";
            // 创建目录
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            // The .boot.hex holds the bootloader settings for this application and becomes the
            // fourth merge input.
            string app_bootConfigFile = dirPath + fileN + ".boot.hex";
            if(!ApplicationFileProcess(textBoxPathApp.Text, app_bootConfigFile))
            {
                return;
            }
            string facConfigFile = textBoxPathConf.Text;
            // A config that is not already .hex is converted into the version folder as .fac.hex;
            // with the checkbox cleared, the unused config path is still passed to fill the fifth
            // slot.
            if (checkBoxCfg.Checked && Path.GetExtension(facConfigFile) != ".hex")
            {
                facConfigFile = dirPath + fileN + ".fac.hex";
                FactoryConfigFileConvProcess(textBoxPathConf.Text, facConfigFile);
            }

            List<string> filelist = new List<string>();
            filelist.Add(textBoxPathApp.Text);
            filelist.Add(textBoxPathSd.Text);
            filelist.Add(textBoxPathBl.Text);
            filelist.Add(app_bootConfigFile);
            // The list order must match what ProductionFileMerge reads by index.
            filelist.Add(facConfigFile);
            string productionFile = dirPath + fileN + ".pro.hex";
            ProductionFileMerge(filelist, productionFile);

            // 删除中间文件
            if (facConfigFile != textBoxPathConf.Text)
            {
                // Only a converted config differs from the box text, so the user's own files are
                // never deleted here.
                File.Delete(facConfigFile);
            }
            File.Delete(app_bootConfigFile);
        }
        #endregion

#region update hex

        // 注册升级文件双击事件
        private void ToAppExeInit()
        {
            // Hooked at runtime from App_Shown, since the designer wires no double-click for this
            // box.
            textBoxUpdateFile1.DoubleClick += TextBoxUpdateFile1_DoubleClick;
        }

        /// <summary>
        /// 开始处理
        /// </summary>
        private void StartToGenerateUpdateFile(string hexFileName, bool validate)
        {
            // 打开文件
            if (hexFileName != string.Empty && File.Exists(hexFileName))
            {
                LogToView(new String('=', 80), true);
                LogToView("开始生成可升级文件", true);
                // 如果validate is true
                // 显示信息的时候，自动解析文件信息
                if (validate)
                {
                    // With validate set, the version, FWID and hardware fields are refreshed from
                    // the file before GetFirmwareConfig reads them back; every call shown passes
                    // true.
                    if (!CheckApplicationInformation(hexFileName))
                    {
                        // 提示自行输入
                        LogToView("没有检测有效的固件信息，请手动填写后，再点击Convert", true);
                        return;
                    }
                }

                // 检查数据的正确性
                if (!GetFirmwareConfig())
                {
                    // GetFirmwareConfig has already logged its reason when the failure came from
                    // an exception.
                    return ;
                }
                LogToView("获取配置信息成功",true);

                // The version folder name comes from appVersion set just above by
                // GetFirmwareConfig.
                if (!FinalGenerateFiles(hexFileName, FwVersionString(appVersion)))
                {
                    return;
                }

                //.9 合成最终文件完毕
                LogToView("完成",true);
                LogToView(new String('=', 80), true);
            }
            else
            {
                LogToView("无可用文件", true);
            }
        }
        /// <summary>
        /// 版本信息
        /// </summary>
        public string FwVersionString(UInt32 version)
        {
            string s = ((version >> 24) & 0xFF).ToString() + ".";
            s += ((version >> 16) & 0xFF).ToString() + ".";
            s += ((version >> 8) & 0xFF).ToString() + ".";
            s += (version & 0xFF).ToString();

            return s;// s值为1.2.3.4
        }
        #endregion

#region Designer

        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDllVersion;
        private System.Windows.Forms.TextBox textBoxPathApp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxPathBl;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxPathSd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxPathConf;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button buttonConvert;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ToolStripMenuItem solutionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mergeToProductionToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem generateUpdateFileToolStripMenuItem;
        private System.Windows.Forms.TextBox textBoxUpdateFile1;
        private System.Windows.Forms.Label labelAppFileName;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox textBoxUpdateSdFwid;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBoxUpdateSdVersion;
        private System.Windows.Forms.ComboBox comboBoxUpdateHw;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox textBoxUpdateFwVersion;
        private System.Windows.Forms.TextBox textBoxUpdateSrcFileDatetime;
        private System.Windows.Forms.ToolStripMenuItem optionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aES128ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem eCCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem preferenceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveIniToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.Button convertStart;
        private System.Windows.Forms.Button buttonHexToBin;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericUpDownAppSize;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelMergeHexVersion;
        private System.Windows.Forms.ListBox listBoxLog;
        private System.Windows.Forms.CheckBox checkBoxCfg;
        private System.Windows.Forms.ToolStripMenuItem 关于ToolStripMenuItem;

        /// <summary>
        /// Packed four-byte firmware version written by GetFirmwareConfig and read to name output
        /// folders by StartToGenerateUpdateFile and AppProductionFileGenerateProcess.
        /// </summary>
        private UInt32 appVersion;
        /// <summary>
        /// Bootloader info from the last bootloader selection; the application handler uses a local
        /// of the same name instead.
        /// </summary>
        public DFU.AppFwInfo_t appfw;

        /// <summary>
        /// Holds components created with this container, such as the log's context menu, so Dispose
        /// can release them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the container's components only on explicit disposal, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this wires the button and menu Click handlers and the Load event, ticks
        /// the config checkbox by default, offers "52" and "51" as hardware choices, makes the path
        /// boxes read-only, and attaches the Copy and Clear context menu to the log.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(App));
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkBoxCfg = new System.Windows.Forms.CheckBox();
            this.buttonConvert = new System.Windows.Forms.Button();
            this.textBoxPathConf = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxPathBl = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxPathSd = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxPathApp = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.numericUpDownAppSize = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.convertStart = new System.Windows.Forms.Button();
            this.buttonHexToBin = new System.Windows.Forms.Button();
            this.textBoxUpdateSrcFileDatetime = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.textBoxUpdateFwVersion = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.comboBoxUpdateHw = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.textBoxUpdateSdFwid = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textBoxUpdateSdVersion = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBoxUpdateFile1 = new System.Windows.Forms.TextBox();
            this.labelAppFileName = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelDllVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelMergeHexVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveIniToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.solutionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mergeToProductionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.generateUpdateFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aES128ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eCCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preferenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关于ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listBoxLog = new System.Windows.Forms.ListBox();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAppSize)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.checkBoxCfg);
            this.groupBox3.Controls.Add(this.buttonConvert);
            this.groupBox3.Controls.Add(this.textBoxPathConf);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.textBoxPathBl);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.textBoxPathSd);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.textBoxPathApp);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Location = new System.Drawing.Point(5, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(681, 153);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "生产文件合并";
            // 
            // checkBoxCfg
            // 
            this.checkBoxCfg.AutoSize = true;
            this.checkBoxCfg.Checked = true;
            this.checkBoxCfg.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCfg.Location = new System.Drawing.Point(65, 120);
            this.checkBoxCfg.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBoxCfg.Name = "checkBoxCfg";
            this.checkBoxCfg.Size = new System.Drawing.Size(15, 14);
            this.checkBoxCfg.TabIndex = 9;
            this.checkBoxCfg.UseVisualStyleBackColor = true;
            // 
            // buttonConvert
            // 
            this.buttonConvert.Location = new System.Drawing.Point(585, 24);
            this.buttonConvert.Name = "buttonConvert";
            this.buttonConvert.Size = new System.Drawing.Size(93, 114);
            this.buttonConvert.TabIndex = 8;
            this.buttonConvert.Text = "Convert";
            this.buttonConvert.UseVisualStyleBackColor = true;
            this.buttonConvert.Click += new System.EventHandler(this.ButtonConvert_Click);
            // 
            // textBoxPathConf
            // 
            this.textBoxPathConf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPathConf.BackColor = System.Drawing.Color.White;
            this.textBoxPathConf.Location = new System.Drawing.Point(83, 117);
            this.textBoxPathConf.Name = "textBoxPathConf";
            this.textBoxPathConf.ReadOnly = true;
            this.textBoxPathConf.Size = new System.Drawing.Size(468, 21);
            this.textBoxPathConf.TabIndex = 7;
            this.textBoxPathConf.Tag = "FactoryConfig";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 120);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 6;
            this.label5.Text = "配置文件";
            // 
            // textBoxPathBl
            // 
            this.textBoxPathBl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPathBl.BackColor = System.Drawing.Color.White;
            this.textBoxPathBl.Location = new System.Drawing.Point(83, 86);
            this.textBoxPathBl.Name = "textBoxPathBl";
            this.textBoxPathBl.ReadOnly = true;
            this.textBoxPathBl.Size = new System.Drawing.Size(468, 21);
            this.textBoxPathBl.TabIndex = 5;
            this.textBoxPathBl.Tag = "Bootloader";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 89);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 4;
            this.label4.Text = "固件升级";
            // 
            // textBoxPathSd
            // 
            this.textBoxPathSd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPathSd.BackColor = System.Drawing.Color.White;
            this.textBoxPathSd.Location = new System.Drawing.Point(83, 55);
            this.textBoxPathSd.Name = "textBoxPathSd";
            this.textBoxPathSd.ReadOnly = true;
            this.textBoxPathSd.Size = new System.Drawing.Size(468, 21);
            this.textBoxPathSd.TabIndex = 3;
            this.textBoxPathSd.Tag = "Softdevice";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "协议栈";
            // 
            // textBoxPathApp
            // 
            this.textBoxPathApp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPathApp.BackColor = System.Drawing.Color.White;
            this.textBoxPathApp.Location = new System.Drawing.Point(83, 24);
            this.textBoxPathApp.Name = "textBoxPathApp";
            this.textBoxPathApp.ReadOnly = true;
            this.textBoxPathApp.Size = new System.Drawing.Size(468, 21);
            this.textBoxPathApp.TabIndex = 1;
            this.textBoxPathApp.Tag = "Application";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "应用程序";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.groupBox6);
            this.groupBox4.Controls.Add(this.textBoxUpdateFile1);
            this.groupBox4.Controls.Add(this.labelAppFileName);
            this.groupBox4.Location = new System.Drawing.Point(3, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(701, 177);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "生成可升级文件";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.numericUpDownAppSize);
            this.groupBox6.Controls.Add(this.label1);
            this.groupBox6.Controls.Add(this.convertStart);
            this.groupBox6.Controls.Add(this.buttonHexToBin);
            this.groupBox6.Controls.Add(this.textBoxUpdateSrcFileDatetime);
            this.groupBox6.Controls.Add(this.label14);
            this.groupBox6.Controls.Add(this.textBoxUpdateFwVersion);
            this.groupBox6.Controls.Add(this.label13);
            this.groupBox6.Controls.Add(this.comboBoxUpdateHw);
            this.groupBox6.Controls.Add(this.label12);
            this.groupBox6.Controls.Add(this.textBoxUpdateSdFwid);
            this.groupBox6.Controls.Add(this.label11);
            this.groupBox6.Controls.Add(this.textBoxUpdateSdVersion);
            this.groupBox6.Controls.Add(this.label10);
            this.groupBox6.Location = new System.Drawing.Point(5, 50);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(714, 121);
            this.groupBox6.TabIndex = 5;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Firmware Information";
            // 
            // numericUpDownAppSize
            // 
            this.numericUpDownAppSize.Location = new System.Drawing.Point(377, 26);
            this.numericUpDownAppSize.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.numericUpDownAppSize.Maximum = new decimal(new int[] { -1, 0, 0, 0 });
            this.numericUpDownAppSize.Name = "numericUpDownAppSize";
            this.numericUpDownAppSize.ReadOnly = true;
            this.numericUpDownAppSize.Size = new System.Drawing.Size(99, 21);
            this.numericUpDownAppSize.TabIndex = 12;
            this.numericUpDownAppSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDownAppSize.ThousandsSeparator = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(297, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "App Max Size";
            // 
            // convertStart
            // 
            this.convertStart.Location = new System.Drawing.Point(587, 62);
            this.convertStart.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.convertStart.Name = "convertStart";
            this.convertStart.Size = new System.Drawing.Size(88, 50);
            this.convertStart.TabIndex = 10;
            this.convertStart.Text = "Convert";
            this.convertStart.UseVisualStyleBackColor = true;
            this.convertStart.Click += new System.EventHandler(this.MergeFileStart_Click);
            // 
            // buttonHexToBin
            // 
            this.buttonHexToBin.Location = new System.Drawing.Point(506, 62);
            this.buttonHexToBin.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonHexToBin.Name = "buttonHexToBin";
            this.buttonHexToBin.Size = new System.Drawing.Size(75, 50);
            this.buttonHexToBin.TabIndex = 13;
            this.buttonHexToBin.Text = "Hex→Bin";
            this.buttonHexToBin.UseVisualStyleBackColor = true;
            this.buttonHexToBin.Click += new System.EventHandler(this.ButtonHexToBin_Click);
            // 
            // textBoxUpdateSrcFileDatetime
            // 
            this.textBoxUpdateSrcFileDatetime.Location = new System.Drawing.Point(125, 94);
            this.textBoxUpdateSrcFileDatetime.Name = "textBoxUpdateSrcFileDatetime";
            this.textBoxUpdateSrcFileDatetime.ReadOnly = true;
            this.textBoxUpdateSrcFileDatetime.Size = new System.Drawing.Size(350, 21);
            this.textBoxUpdateSrcFileDatetime.TabIndex = 9;
            this.textBoxUpdateSrcFileDatetime.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(16, 105);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(107, 12);
            this.label14.TabIndex = 8;
            this.label14.Text = "App File Datetime";
            // 
            // textBoxUpdateFwVersion
            // 
            this.textBoxUpdateFwVersion.Location = new System.Drawing.Point(126, 25);
            this.textBoxUpdateFwVersion.Name = "textBoxUpdateFwVersion";
            this.textBoxUpdateFwVersion.Size = new System.Drawing.Size(100, 21);
            this.textBoxUpdateFwVersion.TabIndex = 7;
            this.textBoxUpdateFwVersion.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(15, 25);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(101, 12);
            this.label13.TabIndex = 6;
            this.label13.Text = "Firmware Version";
            // 
            // comboBoxUpdateHw
            // 
            this.comboBoxUpdateHw.FormattingEnabled = true;
            this.comboBoxUpdateHw.Items.AddRange(new object[] {
            "52",
            "51"});
            this.comboBoxUpdateHw.Location = new System.Drawing.Point(533, 29);
            this.comboBoxUpdateHw.Name = "comboBoxUpdateHw";
            this.comboBoxUpdateHw.Size = new System.Drawing.Size(100, 20);
            this.comboBoxUpdateHw.TabIndex = 5;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(504, 35);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(23, 12);
            this.label12.TabIndex = 4;
            this.label12.Text = "HW ";
            // 
            // textBoxUpdateSdFwid
            // 
            this.textBoxUpdateSdFwid.Location = new System.Drawing.Point(376, 62);
            this.textBoxUpdateSdFwid.Name = "textBoxUpdateSdFwid";
            this.textBoxUpdateSdFwid.Size = new System.Drawing.Size(100, 21);
            this.textBoxUpdateSdFwid.TabIndex = 3;
            this.textBoxUpdateSdFwid.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(297, 65);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(77, 12);
            this.label11.TabIndex = 2;
            this.label11.Text = "SD FWID(HEX)";
            // 
            // textBoxUpdateSdVersion
            // 
            this.textBoxUpdateSdVersion.Location = new System.Drawing.Point(126, 62);
            this.textBoxUpdateSdVersion.Name = "textBoxUpdateSdVersion";
            this.textBoxUpdateSdVersion.ReadOnly = true;
            this.textBoxUpdateSdVersion.Size = new System.Drawing.Size(100, 21);
            this.textBoxUpdateSdVersion.TabIndex = 1;
            this.textBoxUpdateSdVersion.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(15, 65);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 0;
            this.label10.Text = "SD Version";
            // 
            // textBoxUpdateFile1
            // 
            this.textBoxUpdateFile1.Location = new System.Drawing.Point(81, 17);
            this.textBoxUpdateFile1.Name = "textBoxUpdateFile1";
            this.textBoxUpdateFile1.ReadOnly = true;
            this.textBoxUpdateFile1.Size = new System.Drawing.Size(599, 21);
            this.textBoxUpdateFile1.TabIndex = 2;
            // 
            // labelAppFileName
            // 
            this.labelAppFileName.AutoSize = true;
            this.labelAppFileName.Location = new System.Drawing.Point(21, 21);
            this.labelAppFileName.Name = "labelAppFileName";
            this.labelAppFileName.Size = new System.Drawing.Size(53, 12);
            this.labelAppFileName.TabIndex = 1;
            this.labelAppFileName.Text = "App File";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelDllVersion,
            this.toolStripStatusLabelMergeHexVersion});
            this.statusStrip1.Location = new System.Drawing.Point(0, 509);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(729, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelDllVersion
            // 
            this.toolStripStatusLabelDllVersion.AutoSize = false;
            this.toolStripStatusLabelDllVersion.Name = "toolStripStatusLabelDllVersion";
            this.toolStripStatusLabelDllVersion.Size = new System.Drawing.Size(200, 17);
            this.toolStripStatusLabelDllVersion.Text = "DLL";
            this.toolStripStatusLabelDllVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelMergeHexVersion
            // 
            this.toolStripStatusLabelMergeHexVersion.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripStatusLabelMergeHexVersion.Name = "toolStripStatusLabelMergeHexVersion";
            this.toolStripStatusLabelMergeHexVersion.Size = new System.Drawing.Size(514, 17);
            this.toolStripStatusLabelMergeHexVersion.Spring = true;
            this.toolStripStatusLabelMergeHexVersion.Text = "MergeHex Version:";
            this.toolStripStatusLabelMergeHexVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator3,
            this.copyToolStripMenuItem,
            this.toolStripSeparator4,
            this.clearToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(107, 60);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(103, 6);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.CopyToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(103, 6);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.ClearToolStripMenuItem_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.solutionToolStripMenuItem,
            this.optionToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(729, 25);
            this.menuStrip1.TabIndex = 6;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveIniToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(58, 21);
            this.fileToolStripMenuItem.Text = "文件(&F)";
            // 
            // saveIniToolStripMenuItem
            // 
            this.saveIniToolStripMenuItem.Name = "saveIniToolStripMenuItem";
            this.saveIniToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.saveIniToolStripMenuItem.Text = "配置-->保存";
            this.saveIniToolStripMenuItem.Click += new System.EventHandler(this.SaveIniToolStripMenuItem_Click);
            // 
            // solutionToolStripMenuItem
            // 
            this.solutionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.mergeToProductionToolStripMenuItem,
            this.toolStripSeparator2,
            this.generateUpdateFileToolStripMenuItem});
            this.solutionToolStripMenuItem.Name = "solutionToolStripMenuItem";
            this.solutionToolStripMenuItem.Size = new System.Drawing.Size(62, 21);
            this.solutionToolStripMenuItem.Text = "功能(&N)";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(133, 6);
            // 
            // mergeToProductionToolStripMenuItem
            // 
            this.mergeToProductionToolStripMenuItem.Name = "mergeToProductionToolStripMenuItem";
            this.mergeToProductionToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.mergeToProductionToolStripMenuItem.Text = "生产文件";
            this.mergeToProductionToolStripMenuItem.Click += new System.EventHandler(this.MergeToProductionToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(133, 6);
            // 
            // generateUpdateFileToolStripMenuItem
            // 
            this.generateUpdateFileToolStripMenuItem.Name = "generateUpdateFileToolStripMenuItem";
            this.generateUpdateFileToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.generateUpdateFileToolStripMenuItem.Text = "可升级文件";
            this.generateUpdateFileToolStripMenuItem.Click += new System.EventHandler(this.GenerateUpdateFileToolStripMenuItem_Click);
            // 
            // optionToolStripMenuItem
            // 
            this.optionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aES128ToolStripMenuItem,
            this.eCCToolStripMenuItem,
            this.preferenceToolStripMenuItem});
            this.optionToolStripMenuItem.Name = "optionToolStripMenuItem";
            this.optionToolStripMenuItem.Size = new System.Drawing.Size(62, 21);
            this.optionToolStripMenuItem.Text = "选项(&O)";
            // 
            // aES128ToolStripMenuItem
            // 
            this.aES128ToolStripMenuItem.Name = "aES128ToolStripMenuItem";
            this.aES128ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.aES128ToolStripMenuItem.Text = "AES128";
            this.aES128ToolStripMenuItem.Click += new System.EventHandler(this.AES128ToolStripMenuItem_Click);
            // 
            // eCCToolStripMenuItem
            // 
            this.eCCToolStripMenuItem.Name = "eCCToolStripMenuItem";
            this.eCCToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.eCCToolStripMenuItem.Text = "ECC";
            this.eCCToolStripMenuItem.Click += new System.EventHandler(this.ECCToolStripMenuItem_Click);
            // 
            // preferenceToolStripMenuItem
            // 
            this.preferenceToolStripMenuItem.Name = "preferenceToolStripMenuItem";
            this.preferenceToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.preferenceToolStripMenuItem.Text = "出厂配置文件";
            this.preferenceToolStripMenuItem.Click += new System.EventHandler(this.PreferenceToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.关于ToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.helpToolStripMenuItem.Text = "关于";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // 关于ToolStripMenuItem
            // 
            this.关于ToolStripMenuItem.Name = "关于ToolStripMenuItem";
            this.关于ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.关于ToolStripMenuItem.Text = "关于";
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.ItemSize = new System.Drawing.Size(72, 16);
            this.tabControl1.Location = new System.Drawing.Point(12, 27);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(715, 190);
            this.tabControl1.TabIndex = 7;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox4);
            this.tabPage1.Location = new System.Drawing.Point(20, 4);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(691, 182);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "可升级文件";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox3);
            this.tabPage2.Location = new System.Drawing.Point(20, 4);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(691, 182);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "生产使用文件";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // listBoxLog
            // 
            this.listBoxLog.ContextMenuStrip = this.contextMenuStrip1;
            this.listBoxLog.FormattingEnabled = true;
            this.listBoxLog.HorizontalExtent = 800;
            this.listBoxLog.HorizontalScrollbar = true;
            this.listBoxLog.ItemHeight = 12;
            this.listBoxLog.Location = new System.Drawing.Point(14, 222);
            this.listBoxLog.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.listBoxLog.Name = "listBoxLog";
            this.listBoxLog.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxLog.Size = new System.Drawing.Size(715, 280);
            this.listBoxLog.TabIndex = 8;
            // 
            // App
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(729, 531);
            this.Controls.Add(this.listBoxLog);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "App";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "HexTool ";
            this.Load += new System.EventHandler(this.App_Load);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAppSize)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

#endregion
    }
}
