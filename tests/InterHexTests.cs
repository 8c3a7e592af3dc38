/*
 * Runs Intel HEX through InterHEX: ToBin's image layout and its refusals, ReadDataFrom's absolute
 * addressing, and ToHexFile's address records. Each test writes its input files into dir.
 */
using System;
using System.IO;
using System.Linq;
using HexTools.Utilities;
using Xunit;

/// <summary>Intel HEX: records, checksums, address records and gaps.</summary>
public class InterHexTests
{
    // data at 0x10000 through a segment address record, data at 0x10004 through a linear one, a gap between
    const string Hex = ":020000021000EC\n:020000000102FB\n:020000040001F9\n:020004000304F3\n:0400000500000000F7\n:00000001FF\n";

    readonly string dir = Ui.NewFolder();
    readonly InterHEX interHex = new InterHEX();

    string Write(string text)
    {
        // A new name on every call, so several files written by one test never overwrite each
        // other.
        string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".hex");
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void ToBin_WritesFromTheLowestToTheHighestAddress_GapsFilledWithFF()
    {
        string bin = Path.Combine(dir, "out.bin");

        Assert.True(interHex.ToBin(Write(Hex), bin));
        Assert.Equal(new byte[] { 0x01, 0x02, 0xFF, 0xFF, 0x03, 0x04 }, File.ReadAllBytes(bin));
    }

    /// <summary>
    /// Each case must make ReadDataRecords return null, except the file with only an end-of-file
    /// record, whose empty record list makes ToBin refuse.
    /// </summary>
    [Theory]
    [InlineData(":020000000102FC\n:00000001FF\n")]   // checksum
    [InlineData(":020000000102FB\n")]                 // no end of file record
    [InlineData(":0200000001XXFB\n:00000001FF\n")]   // not hex
    [InlineData(":03000000010203\n:00000001FF\n")]   // shorter than its length byte
    [InlineData("020000000102FB\n:00000001FF\n")]    // no start code
    [InlineData(":00000001FF\n")]                    // no data
    public void ToBin_RefusesWhatIsNotValidIntelHex(string text)
    {
        string bin = Path.Combine(dir, "out.bin");

        Assert.False(interHex.ToBin(Write(text), bin));
        // A refused conversion writes no output file at all.
        Assert.False(File.Exists(bin));
    }

    [Fact]
    public void ToBin_RefusesAFileThatCannotBeRead()
    {
        Assert.False(interHex.ToBin(Path.Combine(dir, "missing.hex"), Path.Combine(dir, "out.bin")));
    }

    [Fact]
    public void ReadDataFrom_GivesTheBytesAtAbsoluteAddresses_NullWhenTheFileDoesNotHoldThemAll()
    {
        string hex = Write(Hex);

        Assert.Equal(new byte[] { 0x02 }, interHex.ReadDataFrom(hex, 0x10001, 1));
        Assert.Equal(new byte[] { 0x03, 0x04 }, interHex.ReadDataFrom(hex, 0x10004, 2));
        // 0x10002 lies in the gap between the two records, so a 2-byte window from 0x10001 is
        // incomplete.
        Assert.Null(interHex.ReadDataFrom(hex, 0x10001, 2));
        // Only 0x10005 is held; 0x10006 lies past the last record.
        Assert.Null(interHex.ReadDataFrom(hex, 0x10005, 2));
        // The segment record moves the first data to 0x10000, so nothing sits at 0x0001.
        Assert.Null(interHex.ReadDataFrom(hex, 0x0001, 1));
    }

    [Fact]
    public void ToHexFile_WritesLinearAddressRecordsAndKeepsEachRecordInside64K()
    {
        string hex = Path.Combine(dir, "out.hex");
        byte[] data = Enumerable.Range(0, 20).Select(i => (byte)i).ToArray();

        // Starting 8 bytes below 0x20000 forces a split: 8 bytes under linear record 0x0001, then
        // 12 bytes under 0x0002.
        interHex.ToHexFile(hex, 0x1FFF8, data);

        Assert.Equal(new[]
        {
            ":020000040001F9",
            ":08FFF8000001020304050607E5",
            ":020000040002F8",
            ":0C00000008090A0B0C0D0E0F1011121352",
            ":00000001FF",
        }, File.ReadAllLines(hex));
        Assert.Equal(data, interHex.ReadDataFrom(hex, 0x1FFF8, data.Length));
    }
}
