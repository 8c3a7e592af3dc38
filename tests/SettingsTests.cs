/*
 * Tests for hextool.ini handling. Each test works in its own temporary folder, which Ui.NewFolder
 * makes the current one. It writes or builds the file there, then checks what IniFile's readers
 * return or what DfuConfig's static properties hold. Because DfuConfig keeps its state in statics,
 * the DfuConfig tests overwrite those values before InitConfig, so the asserted values can only
 * come from the file.
 */
using System.IO;
using HexTools.DFU;
using HexTools.Utilities;
using Xunit;

/// <summary>hextool.ini: the INI reader and writer, and what DfuConfig keeps in it.</summary>
public class SettingsTests
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so each test gets its own folder and ini
    /// path.
    /// </summary>
    readonly string ini = Path.Combine(Ui.NewFolder(), "hextool.ini");

    [Fact]
    public void IniFile_WritesKeysIntoTheirSections_AndReadsThemBack()
    {
        IniFile.WriteIniData("Tool", "Prod", "1", ini);
        IniFile.WriteIniData("SECTION LIMIT", "BlStartAddress", "E0000", ini);
        // A null value is expected to be written as an empty value, giving the line "Name=".
        IniFile.WriteIniData("Tool", "Name", null, ini);
        // Writing an existing key again replaces its value in place, so the expected file still
        // has Prod first in [Tool], now as "Prod=0".
        IniFile.WriteIniData("Tool", "Prod", "0", ini);

        Assert.Equal(new[] { "[Tool]", "Prod=0", "Name=", "[SECTION LIMIT]", "BlStartAddress=E0000" }, File.ReadAllLines(ini));
        Assert.Equal("E0000", IniFile.ReadIniData("SECTION LIMIT", "BlStartAddress", null, ini));
        // With a null default, a key missing from its section reads as the empty string, not null.
        Assert.Equal("", IniFile.ReadIniData("Tool", "BlStartAddress", null, ini));
        Assert.Equal("none", IniFile.ReadIniData("Other", "Prod", "none", ini));
        // A file that does not exist also reads as the empty string.
        Assert.Equal("", IniFile.ReadIniData("Tool", "Prod", null, Path.ChangeExtension(ini, ".missing")));
    }

    [Fact]
    public void IniFile_NumbersAndHexBytes_AbsentOrInvalidGiveZeroOrNull()
    {
        // Keys and values are padded with spaces and some keys contain a space. The expected
        // results show that padding is trimmed, non-hex text gives null, and a non-numeric value
        // such as True reads as 0.
        File.WriteAllText(ini, "[CRYPTO]\r\n AES128Key = 00A1ff \r\nECCDSA Key=XYZ0\r\nAESCryptoUsed=12\r\nECCDSASignUsed=True\r\n");

        Assert.Equal(new byte[] { 0x00, 0xA1, 0xFF }, IniFile.arReadIniData("CRYPTO", "AES128Key", null, ini));
        Assert.Null(IniFile.arReadIniData("CRYPTO", "ECCDSA Key", null, ini));
        Assert.Null(IniFile.arReadIniData("CRYPTO", "AES128IV", null, ini));
        Assert.Equal(12u, IniFile.uReadIniData("CRYPTO", "AESCryptoUsed", null, ini));
        Assert.Equal(0u, IniFile.uReadIniData("CRYPTO", "ECCDSASignUsed", null, ini));
        Assert.Equal(0u, IniFile.uReadIniData("CRYPTO", "Missing", null, ini));
    }

    [Fact]
    public void DfuConfig_KeysAndAddressesRoundTrip_AKeyOfTheWrongLengthFallsBackToZeros()
    {
        new DfuConfig();
        DfuConfig.AESCryptoKey = Enumerable(16, 1);
        DfuConfig.AESCryptoIV = Enumerable(16, 2);
        DfuConfig.uECCPrivKey = Enumerable(32, 3);
        DfuConfig.BlStartAddress = 0x72000;
        DfuConfig.ToProExe = true;
        DfuConfig.SaveConfig();
        // The second construction and the reset values ensure that the asserted values come back
        // from the saved file through InitConfig.
        new DfuConfig();
        DfuConfig.BlStartAddress = 0;
        DfuConfig.ToProExe = false;

        DfuConfig.InitConfig();

        Assert.Equal(Enumerable(16, 1), DfuConfig.AESCryptoKey);
        Assert.Equal(Enumerable(16, 2), DfuConfig.AESCryptoIV);
        Assert.Equal(Enumerable(32, 3), DfuConfig.uECCPrivKey);
        Assert.Equal(0x72000u, DfuConfig.BlStartAddress);
        Assert.True(DfuConfig.ToProExe);

        // A 64-byte value under the key that InitConfig reads into the 32-byte uECCPrivKey is
        // expected to be rejected, leaving 32 zero bytes.
        IniFile.WriteIniData("CRYPTO", "ECCDSA Key", UtilHelper.HexArray2HexStr(Enumerable(64, 4)), ini);
        DfuConfig.InitConfig();
        Assert.Equal(new byte[32], DfuConfig.uECCPrivKey);
    }

    [Fact]
    public void DfuConfig_SetAddress_TakesAVersion2LayoutFromTheInfoBlock_AndKnowsThePipitS130()
    {
        Assert.True(DfuConfig.SetAddress(new AppFwInfo_t(true) { SD_FWID = 208 }));
        Assert.Equal(0x19000u, DfuConfig.ApplStartAddress);

        // the s130 layout: magic, setting version 2, SoftDevice, bootloader, app, settings and factory config addresses, then the SoftDevice, bootloader and app sizes
        uint[] layout = { 0xA991C0DE, 2, 0, 0xE0000, 0x26000, 0xFF000, 0xF2000, 0x26000, 0xF000, 0x5D000 };
        byte[] info = new byte[S_dfu_setting.APP_INFO_SIZE];
        // The magic number goes both at offset 0 and as the first word of the layout.
        System.BitConverter.GetBytes(0xA991C0DE).CopyTo(info, 0);
        for (int i = 0; i < layout.Length; i++)
        {
            // Layout words go 4 bytes each from offset 44 on, in the machine's byte order. For
            // example, layout[3] (0xE0000) lands at offset 56.
            System.BitConverter.GetBytes(layout[i]).CopyTo(info, 44 + i * 4);
        }
        Assert.True(DfuConfig.SetAddress(S_dfu_setting.ApplInfoDecode(info)));
        Assert.Equal(0x26000u, DfuConfig.ApplStartAddress);
        Assert.Equal(0xE0000u, DfuConfig.BlStartAddress);
        Assert.Equal(0xFF000u, DfuConfig.DFUSettingAddress);
    }

    /// <summary>
    /// Returns count bytes rising from first; Enumerable(16, 1) gives 1 through 16.
    /// </summary>
    static byte[] Enumerable(int count, int first)
    {
        byte[] bytes = new byte[count];
        for (int i = 0; i < count; i++)
        {
            bytes[i] = (byte)(first + i);
        }
        return bytes;
    }
}
