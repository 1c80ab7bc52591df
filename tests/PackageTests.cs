/*
 * These tests check the three package jobs against zip packages built on the fly with DotNetZip:
 * four work files plus the NodeRTK_01.bin entry, which names the target hardware, firmware and
 * identity. Each test writes its package into a fresh temp folder that is also the working
 * directory, and looks for unpacked files there. A refusal is checked by its single message box
 * text and by no work file having been written.
 */
using System;
using System.IO;
using System.Text;
using Ionic.Zip;
using Xunit;

public class PackageTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "pkg-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initializers run before the constructor body, so this is the directory from before the
    /// test.
    /// </summary>
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly Window window = new Window();

    /// <summary>
    /// ShowManifest displays this text as is, then its hardware and identity as "RTKBase_v3.2 -
    /// ID-77".
    /// </summary>
    private const string VersionInfo = "<FENRELIODevice><HWVersion>RTKBase_v3.2</HWVersion><Identity>ID-77</Identity></FENRELIODevice>";
    private static readonly string[] WorkFiles = { "chimera.img", "file1.bin", "file2.bin", "versionInfo.xml" };

    public PackageTests()
    {
        Directory.CreateDirectory(dir);
        Environment.CurrentDirectory = dir;
    }

    public void Dispose()
    {
        window.Dispose();
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Writes a package of the four work files and the ID entry NodeRTK_01.bin; password null
    /// leaves it unprotected, skip leaves out that entry.
    /// </summary>
    private string MakePackage(string password, string hardware = "RTKBase_v3.2", string firmware = "GNSS", string skip = null)
    {
        string path = Path.Combine(dir, "package.zip");
        using (var zip = new ZipFile())
        {
            zip.Password = password;
            foreach (var name in WorkFiles)
                if (name != skip)
                    zip.AddEntry(name, Encoding.ASCII.GetBytes(name == "versionInfo.xml" ? VersionInfo : "new " + name));
            if (skip != "NodeRTK_01.bin")
                zip.AddEntry("NodeRTK_01.bin", Encoding.ASCII.GetBytes($"<Update><HWVersion>{hardware}</HWVersion><FWVersion>{firmware}</FWVersion><Identity>ID-77</Identity></Update>"));
            zip.Save(path);
        }
        return path;
    }

    [Fact]
    public void CheckAndUnpack_ExtractsTheFourFilesNextToTheProtectedPackage()
    {
        string path = MakePackage(FirmwarePackage.ZipPassword);
        // A stale file1.bin proves the extract overwrites rather than skips.
        File.WriteAllText(Path.Combine(dir, "file1.bin"), "left from an earlier run");

        Assert.Empty(window.Click("button_CheckPackage", path));

        Assert.Equal("Check and unpack package: succeeded", window.Result);
        Assert.Equal("new file1.bin", File.ReadAllText(Path.Combine(dir, "file1.bin")));
        Assert.All(WorkFiles, name => Assert.True(File.Exists(Path.Combine(dir, name))));
        // The ID entry is read for the check but not unpacked next to the package.
        Assert.False(File.Exists(Path.Combine(dir, "NodeRTK_01.bin")));
    }

    [Fact]
    public void Unpack_ExtractsAProtectedPackage_AlsoOverAnEarlierRun()
    {
        string path = MakePackage(FirmwarePackage.ZipPassword);

        Assert.Empty(window.Click("button_ExtractPackage", path));
        // The second run has to overwrite every file the first one wrote.
        Assert.Empty(window.Click("button_ExtractPackage", path));

        Assert.Equal("Unpack package: succeeded", window.Result);
        Assert.Equal("new file1.bin", File.ReadAllText(Path.Combine(dir, "file1.bin")));
        Assert.All(WorkFiles, name => Assert.True(File.Exists(Path.Combine(dir, name))));
    }

    [Fact]
    public void Unpack_RefusesAPackageMissingAnEntry()
    {
        string path = MakePackage(null, skip: "chimera.img");

        Assert.Equal(new[] { "File không có cấu trúc hợp lệ" }, window.Click("button_ExtractPackage", path));
        // The missing entry is caught before anything is unpacked.
        Assert.False(File.Exists(Path.Combine(dir, "file1.bin")));
    }

    [Fact]
    public void ShowManifest_ShowsVersionInfoThenHardwareAndIdentity_AndExtractsTheBins()
    {
        string path = MakePackage(FirmwarePackage.ZipPassword);
        var expected = new[] { VersionInfo, "RTKBase_v3.2 - ID-77" };

        Assert.Equal(expected, window.Click("button_ShowManifest", path));
        Assert.Equal(expected, window.Click("button_ShowManifest", path));

        Assert.Equal("Show package manifest: succeeded", window.Result);
        // Besides showing the boxes, ShowManifest unpacks the entries, the ID entry included, into
        // the fixed folder D:\test2.
        Assert.True(File.Exists(Path.Combine("D:\\test2", "file1.bin")));
        Assert.True(File.Exists(Path.Combine("D:\\test2", "NodeRTK_01.bin")));
    }

    /// <summary>
    /// Row by row, these are an unprotected zip, a wrong password, a missing file2.bin, hardware
    /// RTKBase_v2, and firmware GNSS-2, each refused with its own message.
    /// </summary>
    [Theory]
    [InlineData(null, "RTKBase_v3", "GNSS", null, "File không đúng định dạng.")]
    [InlineData("wrong", "RTKBase_v3", "GNSS", null, "Sai mật khẩu bảo vệ file.")]
    [InlineData("good", "RTKBase_v3", "GNSS", "file2.bin", "File không có cấu trúc hợp lệ")]
    [InlineData("good", "RTKBase_v2", "GNSS", null, "Sai phần cứng.")]
    [InlineData("good", "RTKBase_v3", "GNSS-2", null, "Sai phần mềm.")]
    public void CheckAndUnpack_RefusesABadPackageWithItsMessage(string password, string hardware, string firmware, string skip, string message)
    {
        // "good" stands for FirmwarePackage.ZipPassword, which keeps the real password out of the
        // test data.
        string path = MakePackage(password == "good" ? FirmwarePackage.ZipPassword : password, hardware, firmware, skip);

        Assert.Equal(new[] { message }, window.Click("button_CheckPackage", path));

        Assert.Equal("Check and unpack package: failed", window.Result);
        // No refusal may leave any work file behind.
        Assert.False(File.Exists(Path.Combine(dir, "chimera.img")));
    }
}
