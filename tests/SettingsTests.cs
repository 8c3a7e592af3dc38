using System.IO;
using HexTools.DFU;
using HexTools.Utilities;
using Xunit;

/// <summary>hextool.ini: the INI reader and writer, and what DfuConfig keeps in it.</summary>
public class SettingsTests
{
    readonly string ini = Path.Combine(Ui.NewFolder(), "hextool.ini");

    [Fact]
    public void IniFile_WritesKeysIntoTheirSections_AndReadsThemBack()
    {
        IniFile.WriteIniData("Tool", "Prod", "1", ini);
        IniFile.WriteIniData("SECTION LIMIT", "BlStartAddress", "E0000", ini);
        IniFile.WriteIniData("Tool", "Name", null, ini);
        IniFile.WriteIniData("Tool", "Prod", "0", ini);

        Assert.Equal(new[] { "[Tool]", "Prod=0", "Name=", "[SECTION LIMIT]", "BlStartAddress=E0000" }, File.ReadAllLines(ini));
        Assert.Equal("E0000", IniFile.ReadIniData("SECTION LIMIT", "BlStartAddress", null, ini));
        Assert.Equal("", IniFile.ReadIniData("Tool", "BlStartAddress", null, ini));
        Assert.Equal("none", IniFile.ReadIniData("Other", "Prod", "none", ini));
        Assert.Equal("", IniFile.ReadIniData("Tool", "Prod", null, Path.ChangeExtension(ini, ".missing")));
    }

    [Fact]
    public void IniFile_NumbersAndHexBytes_AbsentOrInvalidGiveZeroOrNull()
    {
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
        new DfuConfig();
        DfuConfig.BlStartAddress = 0;
        DfuConfig.ToProExe = false;

        DfuConfig.InitConfig();

        Assert.Equal(Enumerable(16, 1), DfuConfig.AESCryptoKey);
        Assert.Equal(Enumerable(16, 2), DfuConfig.AESCryptoIV);
        Assert.Equal(Enumerable(32, 3), DfuConfig.uECCPrivKey);
        Assert.Equal(0x72000u, DfuConfig.BlStartAddress);
        Assert.True(DfuConfig.ToProExe);

        IniFile.WriteIniData("CRYPTO", "ECCDSA Key", UtilHelper.HexArray2HexStr(Enumerable(64, 4)), ini);
        DfuConfig.InitConfig();
        Assert.Equal(new byte[32], DfuConfig.uECCPrivKey);
    }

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
