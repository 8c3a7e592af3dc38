using System;
using System.IO;
using System.Linq;
using System.Text;
using HexTools.Utilities;

/// <summary>
/// Firmware files as the jobs take them: an application, a SoftDevice and a bootloader for the s130
/// layout (SoftDevice fwid 0xA9), each with the info block that HexTools reads, and a factory config.
/// </summary>
static class Firmware
{
    public const uint AppAddress = 0x26000;
    public const uint BootloaderAddress = 0xE0000;
    public const uint FactoryConfigAddress = 0xF2000;
    public const uint SettingsAddress = 0xFF000;

    /// <summary>Version 1.2.3.4, HW 52; its info block sits at image offset 0x2000.</summary>
    public static byte[] AppImage()
    {
        // The length 0x2105 equals the size word Info writes, so the size read from the info block
        // matches the image. Because i * 7 wraps past 255, a byte shifted to the wrong offset
        // shows up in a comparison.
        byte[] image = Enumerable.Range(0, 0x2105).Select(i => (byte)(i * 7)).ToArray();
        Info(0xA991C0DE, 0x01020304).CopyTo(image, 0x2000);
        return image;
    }

    public static string App(string dir)
    {
        return Write(Path.Combine(dir, "app.hex"), AppAddress, AppImage());
    }

    /// <summary>Its info block at 0x3000: size 0x25000, fwid 0xA9, version 6.0.0.</summary>
    public static string SoftDevice(string dir)
    {
        byte[] image = new byte[0x3020];
        // Offsets inside the SoftDevice info block: the size 0x25000 (151552) goes here, the fwid
        // at 0x300C and the version 6000000 at 0x3014.
        BitConverter.GetBytes(0x25000).CopyTo(image, 0x3008);
        BitConverter.GetBytes((ushort)0xA9).CopyTo(image, 0x300C);
        BitConverter.GetBytes(6000000).CopyTo(image, 0x3014);
        // Written at address 0, so 0x300C is also the fwid's address in a merged file.
        return Write(Path.Combine(dir, "sd.hex"), 0, image);
    }

    public static string Bootloader(string dir)
    {
        byte[] image = new byte[0x20C8];
        // The production test looks for this magic at BootloaderAddress + 0x2000. Version
        // 0x00010000 is logged as 0.1.0.0.
        Info(0xB11FC0DE, 0x00010000).CopyTo(image, 0x2000);
        return Write(Path.Combine(dir, "bl.hex"), BootloaderAddress, image);
    }

    public static string FactoryConfig(string dir)
    {
        string path = Path.Combine(dir, "factory.cfg");
        File.WriteAllBytes(path, new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55 });
        return path;
    }

    static string Write(string path, uint address, byte[] image)
    {
        new InterHEX().ToHexFile(path, address, image);
        return path;
    }

    static byte[] Info(uint magic, uint version)
    {
        byte[] info = new byte[200];
        // Six 4-byte words at offsets 0 to 20: magic, version, size, hardware version, SoftDevice
        // version and SoftDevice fwid.
        uint[] words = { magic, version, 0x2105, 52, 6000000, 0xA9 };
        for (int i = 0; i < words.Length; i++)
        {
            BitConverter.GetBytes(words[i]).CopyTo(info, i * 4);
        }
        // The build date and time text starts at offset 24, right after the six words.
        Encoding.ASCII.GetBytes("Dec 11 2026\0" + "06:49:00").CopyTo(info, 24);
        return info;
    }
}
