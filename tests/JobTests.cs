/*
 * Drives the App form through its menus, buttons and dialogs, then checks what it wrote:
 * hextool.ini, the update package zip, the merged production hex and binaries. Each test instance
 * gets a folder from Ui.NewFolder and an emptied hextool.ini, and Dispose closes the form the test
 * left open. Firmware builds the input files. The nested Package class opens the resulting zip,
 * decrypts its image with a known key and IV, and checks the init packet's signature through
 * CppDLL.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using HexTools;
using HexTools.DFU;
using HexTools.DLL;
using HexTools.Utilities;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

/// <summary>
/// Each job run through the real App form, as a user runs it.
/// </summary>
public class JobTests : IDisposable
{
    // an ECC P-256 private key and its public key (X || Y)
    const string PrivateKey = "C9A33FD42F18C48941B41A0696DA0F935378B36705BD3DBEF819BBB771F86744";
    /// <summary>
    /// Package.SignedBy checks with this key, so a package signed with PrivateKey must pass.
    /// </summary>
    const string PublicKey = "60FED4BA255A9D31C961EB74C6356D68C049B8923B61FA6CE669622E60F29FB67903FE1008B8BC99A41AE9E95628BC64F2F1B20C2D7E9F5177A3C294D4462299";

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own dir and ini path.
    /// </summary>
    readonly string dir = Ui.NewFolder();
    readonly string ini;
    App app;

    public JobTests()
    {
        // as on a first start, but DfuConfig's statics are the process's: an empty hextool.ini clears them
        ini = Path.Combine(dir, "hextool.ini");
        // Tests that need settings overwrite this file before they start the form.
        File.WriteAllText(ini, "");
    }

    public void Dispose()
    {
        // Skips a form that was never assigned or was already disposed, for example by a close
        // inside the test.
        if (app != null && !app.IsDisposed)
        {
            app.Close();
        }
    }

    [Fact]
    public void Start_ShowsTheVersionsAndLoadsHextoolIni()
    {
        // The ini holds relative names, and the form must show them exactly as written.
        File.WriteAllText(ini, "[MergeTool]\r\nAppFilePath=app.hex\r\nSdFilePath=sd.hex\r\n[UPDATE]\r\nTargetFile0=update.hex\r\n");
        app = Ui.StartApp();

        ToolStripItemCollection status = Ui.Find<StatusStrip>(app, "statusStrip1").Items;
        Assert.Equal("dll version:1.0.0.0", status[0].Text);
        Assert.StartsWith("mergehex version:", status[1].Text);
        Assert.Equal("app.hex", Ui.Find<TextBox>(app, "textBoxPathApp").Text);
        Assert.Equal("sd.hex", Ui.Find<TextBox>(app, "textBoxPathSd").Text);
        Assert.Equal("update.hex", Ui.Find<TextBox>(app, "textBoxUpdateFile1").Text);
    }

    [Fact]
    public void UpdatePackage_FromThePickedAppFile_IsEncryptedAndSigned()
    {
        // The key and IV here are the ones the Decrypt check below uses; the private key pairs
        // with PublicKey.
        File.WriteAllText(ini, "[CRYPTO]\r\nAES128Key=000102030405060708090A0B0C0D0E0F\r\nAES128IV=F0E0D0C0B0A090807060504030201000\r\nECCDSA Key=" + PrivateKey + "\r\n");
        string hex = Firmware.App(dir);
        app = Ui.StartApp();
        Ui.Field<ToolStripMenuItem>(app, "generateUpdateFileToolStripMenuItem").PerformClick();

        Ui.Modal(() => Ui.DoubleClick(Ui.Find<TextBox>(app, "textBoxUpdateFile1")), Ui.ChooseFile(hex));

        // These values come from the info block Firmware writes at image offset 0x2000: version
        // 0x01020304, fwid 0xA9, hardware 52 and size 0x2105.
        Assert.Equal("1.2.3.4", Ui.Find<TextBox>(app, "textBoxUpdateFwVersion").Text);
        Assert.Equal("A9", Ui.Find<TextBox>(app, "textBoxUpdateSdFwid").Text);
        Assert.Equal("52", Ui.Find<ComboBox>(app, "comboBoxUpdateHw").Text);
        Assert.Equal(0x2105, Ui.Find<NumericUpDown>(app, "numericUpDownAppSize").Value);
        // The output folder and file names carry the version read from the info block.
        Assert.True(File.Exists(Path.Combine(dir, "app_V1.2.3.4", "app_V1.2.3.4.hex")));
        Package package = new Package(dir);
        Assert.Equal(Firmware.AppImage(), package.Decrypt(Bytes("000102030405060708090A0B0C0D0E0F"), Bytes("F0E0D0C0B0A090807060504030201000")));
        Assert.True(package.SignedBy(PublicKey));
    }

    [Fact]
    public void UpdatePackage_WithTheDefaultZeroKey_LogsThatSigningFailed()
    {
        string hex = Firmware.App(dir);
        // Only the target file is set. With no ECC key configured, converting must log the signing
        // error and write no zip.
        File.WriteAllText(ini, "[UPDATE]\r\nTargetFile0=" + hex + "\r\n");
        app = Ui.StartApp();
        Ui.Field<ToolStripMenuItem>(app, "generateUpdateFileToolStripMenuItem").PerformClick();

        Ui.Find<Button>(app, "convertStart").PerformClick();

        Assert.Contains(Ui.Log(app), line => line.EndsWith("使用ECC进行签名时校验出错"));
        Assert.False(File.Exists(Path.Combine(dir, "app_V1.2.3.4", "app_V1.2.3.4.zip")));
    }

    [Fact]
    public void ProductionFile_MergedFromThePickedFiles()
    {
        string hex = Firmware.App(dir);
        app = Ui.StartApp();
        Ui.Field<ToolStripMenuItem>(app, "mergeToProductionToolStripMenuItem").PerformClick();
        Button convert = Ui.Find<Button>(app, "buttonConvert");
        // Converting before any file is chosen must be refused.
        Assert.Equal(new[] { "错误" }, Ui.Modal(() => convert.PerformClick()));

        TextBox softDevice = Ui.Find<TextBox>(app, "textBoxPathSd");
        Ui.Modal(() => Ui.DoubleClick(softDevice), Ui.ChooseFile(hex));
        // The app image chosen as SoftDevice must be marked red; a real SoftDevice turns the box
        // white again.
        Assert.Equal(Color.Red, softDevice.BackColor);
        Ui.Modal(() => Ui.DoubleClick(Ui.Find<TextBox>(app, "textBoxPathApp")), Ui.ChooseFile(hex));
        Ui.Modal(() => Ui.DoubleClick(softDevice), Ui.ChooseFile(Firmware.SoftDevice(dir)));
        Ui.Modal(() => Ui.DoubleClick(Ui.Find<TextBox>(app, "textBoxPathBl")), Ui.ChooseFile(Firmware.Bootloader(dir)));
        Ui.Modal(() => Ui.DoubleClick(Ui.Find<TextBox>(app, "textBoxPathConf")), Ui.ChooseFile(Firmware.FactoryConfig(dir)));
        Assert.Equal(Color.White, softDevice.BackColor);
        Ui.Find<CheckBox>(app, "checkBoxCfg").Checked = true;
        // 151552 is the SoftDevice size 0x25000, 169 is its fwid 0xA9, and v6.0.0 is the 6000000
        // that Firmware writes into its info block.
        Assert.Contains(Ui.Log(app), line => line.EndsWith("[size]:151552, [version]:v6.0.0, [fwid]:169"));
        Assert.Contains(Ui.Log(app), line => line.Contains("[app version]: 0.1.0.0, [app size]: 8453"));

        // With every file chosen and the config box ticked, converting must succeed.
        Assert.Empty(Ui.Modal(() => convert.PerformClick()));

        string production = Path.Combine(dir, "app_V1.2.3.4", "app_V1.2.3.4.pro.hex");
        InterHEX merged = new InterHEX();
        byte[] image = Firmware.AppImage();
        // Each input must appear at its own address in the merged file: the app at 0x26000, the
        // config at 0xF2000, the bootloader magic at 0xE2000, and the SoftDevice fwid at 0x300C,
        // because that image starts at 0.
        Assert.Equal(image, merged.ReadDataFrom(production, Firmware.AppAddress, image.Length));
        Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "factory.cfg")), merged.ReadDataFrom(production, Firmware.FactoryConfigAddress, 5));
        Assert.Equal(0xB11FC0DE, BitConverter.ToUInt32(merged.ReadDataFrom(production, Firmware.BootloaderAddress + 0x2000, 4), 0));
        Assert.Equal(0xA9, merged.ReadDataFrom(production, 0x300C, 1)[0]);
        // the bootloader settings page: its CRC, then bank 0 with the application's size and CRC
        byte[] settings = merged.ReadDataFrom(production, Firmware.SettingsAddress, 92);
        // The stored CRC covers the 88 bytes that follow it; the Crc32 helper recomputes it with
        // SharpZipLib.
        Assert.Equal(Crc32(settings.Skip(4).ToArray()), BitConverter.ToUInt32(settings, 0));
        Assert.Equal((uint)image.Length, BitConverter.ToUInt32(settings, 24));
        Assert.Equal(Crc32(image), BitConverter.ToUInt32(settings, 28));
    }

    [Fact]
    public void Settings_SavedByTheMenuAndOnClosing_AreReadAtTheNextStart()
    {
        app = Ui.StartApp();
        Ui.Field<ToolStripMenuItem>(app, "generateUpdateFileToolStripMenuItem").PerformClick();
        // Text is set directly instead of through the file dialog; the save menu must then write
        // it as BlFilePath.
        Ui.Find<TextBox>(app, "textBoxPathBl").Text = "bl.hex";
        Ui.Field<ToolStripMenuItem>(app, "saveIniToolStripMenuItem").PerformClick();
        Assert.Contains("BlFilePath=bl.hex", File.ReadAllLines(ini));

        // These two changes never go through the save menu, so finding them after the restart
        // shows that closing the form saves as well.
        Ui.Find<TextBox>(app, "textBoxPathSd").Text = "sd.hex";
        Ui.Find<CheckBox>(app, "checkBoxCfg").Checked = true;
        app.Close();
        DfuConfig.hasCfgFile = false; // as in a new process
        app = Ui.StartApp();

        Assert.Equal("bl.hex", Ui.Find<TextBox>(app, "textBoxPathBl").Text);
        Assert.Equal("sd.hex", Ui.Find<TextBox>(app, "textBoxPathSd").Text);
        Assert.True(Ui.Find<CheckBox>(app, "checkBoxCfg").Checked);
        Assert.Equal(0, Ui.Find<TabControl>(app, "tabControl1").SelectedIndex);
    }

    [Fact]
    public void AesDialog_TheKeyAndIvItShowsEncryptTheNextPackage()
    {
        string hex = Firmware.App(dir);
        // The ini holds no AES key or IV, so only the dialog supplies them.
        File.WriteAllText(ini, "[UPDATE]\r\nTargetFile0=" + hex + "\r\n[CRYPTO]\r\nECCDSA Key=" + PrivateKey + "\r\n");
        app = Ui.StartApp();
        string key = null, iv = null, copied = null;

        Ui.Modal(() => Ui.Field<ToolStripMenuItem>(app, "aES128ToolStripMenuItem").PerformClick(), aes =>
        {
            Ui.Find<Button>(aes, "buttonAESKeyGenerate").PerformClick();
            Ui.Find<Button>(aes, "buttonAESKeyConfirm").PerformClick();
            Ui.Find<Button>(aes, "buttonAESIVGenerate").PerformClick();
            Ui.Find<Button>(aes, "buttonAESIVConfirm").PerformClick();
            key = Ui.Find<TextBox>(aes, "textBoxAESKEY").Text;
            iv = Ui.Find<TextBox>(aes, "textBoxAESIV").Text;
            // The copy button must put the IV on the clipboard, which is compared after the dialog
            // closes.
            Ui.Modal(() => Ui.Find<Button>(aes, "buttonAESIVCopy").PerformClick());
            copied = Clipboard.GetText();
            // generated again but not confirmed: the confirmed key and IV stay
            Ui.Find<Button>(aes, "buttonAESKeyGenerate").PerformClick();
            Ui.Find<Button>(aes, "buttonAESIVGenerate").PerformClick();
        });
        // confirmed with nothing generated: the key and IV it shows stay
        Ui.Modal(() => Ui.Field<ToolStripMenuItem>(app, "aES128ToolStripMenuItem").PerformClick(), aes =>
        {
            Ui.Find<Button>(aes, "buttonAESKeyConfirm").PerformClick();
            Ui.Find<Button>(aes, "buttonAESIVConfirm").PerformClick();
        });
        // Converting now must use the key and IV read before the unconfirmed regeneration.
        Ui.Field<ToolStripMenuItem>(app, "generateUpdateFileToolStripMenuItem").PerformClick();
        Ui.Find<Button>(app, "convertStart").PerformClick();

        Assert.Equal(iv, copied);
        Assert.Equal(Firmware.AppImage(), new Package(dir).Decrypt(Bytes(key), Bytes(iv)));
    }

    [Fact]
    public void EccDialog_TheKeyItShowsSignsTheNextPackage()
    {
        string hex = Firmware.App(dir);
        File.WriteAllText(ini, "[UPDATE]\r\nTargetFile0=" + hex + "\r\n");
        app = Ui.StartApp();
        string shown = null, publicKey = null, copied = null;

        Ui.Modal(() => Ui.Field<ToolStripMenuItem>(app, "eCCToolStripMenuItem").PerformClick(), ecc =>
        {
            // Typing a private key must refresh both the shown key and the derived public key.
            Ui.Find<RichTextBox>(ecc, "richTextBoxPrivateKey").Text = PrivateKey;
            shown = Ui.Find<TextBox>(ecc, "textBoxPrivateKey").Text;
            publicKey = Ui.Find<RichTextBox>(ecc, "richTextBoxPublicKey").Text;
            Ui.Modal(() => Ui.Find<Button>(ecc, "buttonCopy").PerformClick());
            copied = Clipboard.GetText();
            Ui.Modal(() => Ui.Find<Button>(ecc, "buttonUsePK").PerformClick());
        });
        Ui.Field<ToolStripMenuItem>(app, "generateUpdateFileToolStripMenuItem").PerformClick();
        Ui.Find<Button>(app, "convertStart").PerformClick();

        // Bytes drops 0x prefixes and commas, so keys shown in another hex format still compare as
        // bytes.
        Assert.Equal(Bytes(PrivateKey), Bytes(shown));
        Assert.Equal(Bytes(PublicKey), Bytes(publicKey));
        Assert.Equal(publicKey, copied);
        Assert.True(new Package(dir).SignedBy(PublicKey));

        // Random, in hex: the key shown is the key used
        Ui.Modal(() => Ui.Field<ToolStripMenuItem>(app, "eCCToolStripMenuItem").PerformClick(), ecc =>
        {
            Ui.Find<Button>(ecc, "buttonRandom").PerformClick();
            shown = Ui.Find<TextBox>(ecc, "textBoxPrivateKey").Text;
            Ui.Modal(() => Ui.Find<Button>(ecc, "buttonUsePK").PerformClick());
        });
        Assert.NotEqual(Bytes(PrivateKey), Bytes(shown));
        // DfuConfig.uECCPrivKey, which is process-wide state, must hold exactly the random key
        // that was displayed.
        Assert.Equal(Bytes(shown), DfuConfig.uECCPrivKey);
    }

    [Fact]
    public void FactoryConfigDialog_ShowsTheCfgBytesAndSavesTheEditedHex()
    {
        string cfg = Firmware.FactoryConfig(dir);
        app = Ui.StartApp();
        string shown = null;
        string[] saved = null, refused = null;

        Ui.Modal(() => Ui.Field<ToolStripMenuItem>(app, "preferenceToolStripMenuItem").PerformClick(), view =>
        {
            Ui.Modal(() => Ui.Find<Button>(view, "buttonOpen").PerformClick(), Ui.ChooseFile(cfg));
            TextBox config = Ui.Find<TextBox>(view, "textBoxConfig");
            shown = config.Text;
            // Spaces between hex digits are accepted; an odd number of digits is refused and
            // leaves the saved bytes unchanged.
            config.Text = "0A0B 0C";
            saved = Ui.Modal(() => Ui.Find<Button>(view, "buttonSave").PerformClick()).ToArray();
            config.Text = "0A0B0";
            refused = Ui.Modal(() => Ui.Find<Button>(view, "buttonSave").PerformClick()).ToArray();
        });

        Assert.Equal("1122334455", shown);
        Assert.Equal(new[] { "提示" }, saved);
        Assert.Equal(new[] { "错误" }, refused);
        // The file holds the three bytes of the first save, which confirms that the refused save
        // wrote nothing.
        Assert.Equal(new byte[] { 0x0A, 0x0B, 0x0C }, File.ReadAllBytes(cfg));
    }

    [Fact]
    public void AboutBox_ShowsTheProductAndVersion()
    {
        app = Ui.StartApp();
        string product = null, version = null;

        Ui.Modal(() => Ui.Field<ToolStripMenuItem>(app, "helpToolStripMenuItem").PerformClick(), about =>
        {
            product = Ui.Find<Label>(about, "labelProductName").Text;
            version = Ui.Find<Label>(about, "labelVersion").Text;
            Ui.Find<Button>(about, "okButton").PerformClick();
        });

        Assert.Equal("HexTools", product);
        Assert.Equal("Version 1.0.0.0", version);
    }

    [Fact]
    public void Log_CopyAndClear()
    {
        app = Ui.StartApp();
        Ui.Field<ToolStripMenuItem>(app, "saveIniToolStripMenuItem").PerformClick();
        ListBox log = Ui.Find<ListBox>(app, "listBoxLog");
        // Copying with no selection must not throw; only after that is the save message selected
        // and copied.
        Ui.Field<ToolStripMenuItem>(app, "copyToolStripMenuItem").PerformClick(); // nothing selected
        log.SetSelected(0, true);

        Ui.Field<ToolStripMenuItem>(app, "copyToolStripMenuItem").PerformClick();
        Assert.Contains("保存设置成功", Clipboard.GetText());
        Ui.Field<ToolStripMenuItem>(app, "clearToolStripMenuItem").PerformClick();
        Assert.Empty(log.Items);
    }

    [Fact]
    public void HexToBin_WritesTheImageBesideTheHex()
    {
        string hex = Firmware.App(dir);
        app = Ui.StartApp();
        Ui.Field<ToolStripMenuItem>(app, "generateUpdateFileToolStripMenuItem").PerformClick();

        Ui.Modal(() => Ui.Find<Button>(app, "buttonHexToBin").PerformClick(), Ui.ChooseFile(hex));

        // The binary is named after the hex and written in its folder. Firmware's image starts at
        // its hex's lowest address, so the bytes match exactly.
        Assert.Equal(Firmware.AppImage(), File.ReadAllBytes(Path.Combine(dir, "app.bin")));
    }

    static byte[] Bytes(string hex)
    {
        // Strips 0x prefixes and commas, so C-array style hex parses the same as plain hex.
        return UtilHelper.HexStrToArray(hex.Replace("0x", "").Replace(",", ""));
    }

    static uint Crc32(byte[] data)
    {
        // SharpZipLib's CRC-32 gives an independent value to compare with the CRC the app stored.
        Crc32 crc = new Crc32();
        crc.Update(data);
        return (uint)crc.Value;
    }

    /// <summary>The update package app_V1.2.3.4.zip: its init packet and its encrypted image.</summary>
    class Package
    {
        readonly byte[] initPacket;
        readonly byte[] encrypted;

        public Package(string dir)
        {
            using (ZipFile zip = new ZipFile(Path.Combine(dir, "app_V1.2.3.4", "app_V1.2.3.4.zip")))
            {
                // The zip must hold exactly these two entries, in this order.
                Assert.Equal(new[] { "app_V1.2.3.4.dat", "app_V1.2.3.4.encrypted" }, zip.Cast<ZipEntry>().Select(e => e.Name).ToArray());
                initPacket = Read(zip, "app_V1.2.3.4.dat");
                encrypted = Read(zip, "app_V1.2.3.4.encrypted");
            }
        }

        /// <summary>The image, less the filling of its last 16-byte block.</summary>
        public byte[] Decrypt(byte[] key, byte[] iv)
        {
            using (Aes aes = Aes.Create())
            {
                // PaddingMode.None returns every decrypted block unchanged; the 8453-byte image
                // fills 529 blocks of 16 bytes, and Take drops whatever follows it.
                aes.Padding = PaddingMode.None;
                byte[] image = aes.CreateDecryptor(key, iv).TransformFinalBlock(encrypted, 0, encrypted.Length);
                return image.Take(Firmware.AppImage().Length).ToArray();
            }
        }

        /// <summary>The signature (the first field) is over the SHA-256 of the fields after it.</summary>
        public bool SignedBy(string publicKey)
        {
            // Bytes 0 to 3 are the signature field's header, as InitPacketTests shows, followed by
            // 64 signature bytes; everything from byte 68 on is the signed data.
            byte[] signature = initPacket.Skip(4).Take(64).ToArray();
            byte[] hash = SHA256.Create().ComputeHash(initPacket, 68, initPacket.Length - 68);
            // The data is hashed with SHA-256 first, and the digest is passed to the native uECC
            // check.
            return CppDLL.uEccVerify(Bytes(publicKey), hash, hash.Length, signature);
        }

        static byte[] Read(ZipFile zip, string name)
        {
            using (Stream stream = zip.GetInputStream(zip.GetEntry(name)))
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                // Copying into a MemoryStream reads the entry fully before the zip is disposed.
                return copy.ToArray();
            }
        }
    }
}
