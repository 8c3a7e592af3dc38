/*
 * Tests ZipHelper by reading its archives back with SharpZipLib's ZipFile. Write creates a file
 * and its parent folders inside the test's own temporary folder, and Names lists an archive's
 * entry names.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HexTools.Utilities;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

/// <summary>ZipHelper: the update package's archive, and a folder zipped and unzipped.</summary>
public class ZipTests
{
    readonly string dir = Ui.NewFolder();

    string Write(string name, params byte[] data)
    {
        string path = Path.Combine(dir, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
        return path;
    }

    static string[] Names(string zip)
    {
        using (ZipFile file = new ZipFile(zip))
        {
            return file.Cast<ZipEntry>().Select(e => e.Name).ToArray();
        }
    }

    [Fact]
    public void ZipFiles_OverALongerArchive_LeavesNothingOfIt()
    {
        // The target is first filled with 200000 bytes, so anything left over from it would show
        // up as extra entries; only a.dat is expected.
        string zip = Write("package.zip", new byte[200000]);

        ZipHelper.ZipFiles(new List<string> { Write("a.dat", 1, 2, 3) }, zip, 0, "For Device Firmware Update");

        Assert.Equal(new[] { "a.dat" }, Names(zip));
    }

    [Fact]
    public void ZipFolder_KeepsSubfolders_ReleasesItsFiles_AndUnzipsIntoTheNamedFolder()
    {
        string first = Write(Path.Combine("photos", "a", "x.jpg"), 1);
        Write(Path.Combine("photos", "b", "x.jpg"), 2);
        string zip = Write("photos.zip", new byte[200000]);

        ZipHelper.ZipFiles(Path.Combine(dir, "photos"), zip, 0, null, null);
        // Entry names are relative to the zipped folder and use forward slashes, so the two x.jpg
        // files stay apart.
        Assert.Equal(new[] { "a/x.jpg", "b/x.jpg" }, Names(zip).OrderBy(name => name));
        // An exclusive open succeeds only once ZipFiles has closed its handle on the source file;
        // otherwise it throws an IOException.
        using (File.Open(first, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
        }
        string output = Path.Combine(dir, "out");
        // Unzipping is expected to rebuild the subfolders under out and return both extracted
        // files.
        List<string> files = ZipHelper.UnZipFiles(zip, output);

        Assert.Equal(2, files.Count);
        Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(Path.Combine(output, "a", "x.jpg")));
        Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(Path.Combine(output, "b", "x.jpg")));
    }
}
