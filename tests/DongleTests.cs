/*
 * These tests drive the dongle jobs of Form1 end to end through Window, against a stub steered by
 * two environment variables. DONGLE_STUB_COUNT sets how many HID endpoints appear.
 * DONGLE_STUB_STATE names a file that, as the tests show, keeps the flashed version between calls.
 * Each test gets a fresh temp folder holding both CFU banks, made the working directory, plus a
 * fresh window. Dispose undoes all of it.
 */
using System;
using System.IO;
using Xunit;

public class DongleTests : IDisposable
{
    /// <summary>
    /// A Guid in "N" form makes the folder, and the stub state file inside it, unique to each test.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "dongle-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initializers run before the constructor body, so this captures the directory from
    /// before the test changes it.
    /// </summary>
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly Window window;

    /// <summary>
    /// The image name LookupTable must map 31.0.1 to, as AssertUpdatedWithProgress checks.
    /// </summary>
    private const string Image = "RTL8762DKLE_v6.02_picture_20200101";

    public DongleTests()
    {
        Directory.CreateDirectory(dir);
        // Jobs that read the bank files from the working folder, such as CheckDriver and the CFU
        // jobs, find them here.
        Environment.CurrentDirectory = dir;
        // The state file lives in the test folder and is deleted with it, so every test starts
        // from a dongle reading 0.0.0.
        Environment.SetEnvironmentVariable("DONGLE_STUB_STATE", Path.Combine(dir, "state"));
        Environment.SetEnvironmentVariable("DONGLE_STUB_COUNT", "1");
        // The CFU files carry firmware 31.0.1: variant 1, minor 0, major 31 in offer bytes 4 to 7.
        foreach (var bank in new[] { "CFU_bank0", "CFU_bank1" })
        {
            File.WriteAllBytes(Path.Combine(dir, bank + ".offer.bin"), new byte[] { 0, 0, 0, 0, 1, 0, 0, 31, 0, 0, 0, 0, 0, 0, 0, 0 });
            // The payload is 4096 zero bytes.
            File.WriteAllBytes(Path.Combine(dir, bank + ".payload.bin"), new byte[4096]);
        }
        // Created last, once the variables and files are in place.
        window = new Window();
    }

    public void Dispose()
    {
        window.Dispose();
        // Windows cannot delete a folder that is the process's current directory, so this must
        // come before the Delete.
        Environment.CurrentDirectory = oldDirectory;
        Environment.SetEnvironmentVariable("DONGLE_STUB_STATE", null);
        Environment.SetEnvironmentVariable("DONGLE_STUB_COUNT", null);
        Directory.Delete(dir, true);
    }

    private void AssertUpdatedWithProgress()
    {
        Assert.Equal(100, window.Get<System.Windows.Forms.ProgressBar>("progressBar_Update").Value);
        Assert.Equal("UPDATE_COMPLETE", window.Get<System.Windows.Forms.Label>("label_Status").Text);
        // An empty list means the click opened no message box.
        Assert.Empty(window.Click("button_DongleVersion"));
        Assert.Equal("Dongle version: 31.0.1, image: " + Image, window.Result);
    }

    [Fact]
    public void Count_ShowsTheConnectedDongles()
    {
        Assert.Empty(window.Click("button_DongleCount"));
        Assert.Equal("Number of dongles: 1", window.Result);
    }

    [Fact]
    public void Version_OfANeverUpdatedDongle_HasNoImage()
    {
        Assert.Empty(window.Click("button_DongleVersion"));
        Assert.Equal("Dongle version: 0.0.0, no image for this version", window.Result);
    }

    [Fact]
    public void UpdateFromFolder_FlashesTheOffersVersion()
    {
        // Moving off the test folder means the update can only find the banks through the typed
        // path.
        Environment.CurrentDirectory = oldDirectory;

        // The folder is typed without a trailing separator, so Form1 has to append one.
        Assert.Empty(window.Click("button_UpdateFromFolder", dir));

        Assert.Equal("Update from folder: succeeded", window.Result);
        AssertUpdatedWithProgress();
    }

    [Fact]
    public void CheckDriver_UpdatesWithTheWorkingFolderFiles()
    {
        Assert.Equal(new[] { "Firmware updated successfully." }, window.Click("button_CheckDriver"));
        AssertUpdatedWithProgress();
    }

    [Fact]
    public void ProgramDongle_UpdatesFromTheTypedFolderAfterTheConfirmation()
    {
        Environment.CurrentDirectory = oldDirectory;

        // The first box is the confirmation and the second reports success.
        Assert.Equal(new[] { "The dongle firmware will now be programmed. Click OK to continue.", "Dongle firmware programmed successfully." },
            window.Click("button_ProgramDongle", dir));
        AssertUpdatedWithProgress();
    }

    [Fact]
    public void CfuUpdate_FlashesBothBanksOverHid()
    {
        var said = window.Click("button_CfuUpdate");

        // The second box lists the endpoint path of the single stub dongle.
        Assert.Equal(new[] { "Click OK to start the dongle firmware update.", "\\\\?\\hid#vid_2e50&pid_0035&col01#stub0" }, said);
        Assert.Equal("CFU firmware update: succeeded", window.Result);
        AssertUpdatedWithProgress();
    }

    [Fact]
    public void CfuUpdate_StopsWhenTheEndpointCannotBeOpened()
    {
        window.Click("button_CfuUpdate");

        // The dongle is unplugged while the endpoint list is shown.
        var said = window.Click("button_CfuUpdate", onBox: text =>
        {
            // onBox runs while the job is still waiting on the list box, so the dongle disappears
            // between listing and opening.
            if (text.EndsWith("#stub0"))
                Environment.SetEnvironmentVariable("DONGLE_STUB_COUNT", "0");
        });

        Assert.Equal(new[] { "Click OK to start the dongle firmware update.", "\\\\?\\hid#vid_2e50&pid_0035&col01#stub0", "RTKCFUOpenEndPoint failed." }, said);
        Assert.Equal("CFU firmware update: failed", window.Result);
    }

    [Theory]
    [InlineData("button_ReadVersionHid")]
    [InlineData("button_ReadVersionDll")]
    public void ReadVersion_ShowsTheEndpointAndTheMajorVersion(string button)
    {
        // Flashes 31.0.1 first, so the read returns 31, the major byte alone.
        window.Click("button_CheckDriver");

        var said = window.Click(button);

        Assert.Equal(new[] { "Click OK to read the dongle version.", "\\\\?\\hid#vid_2e50&pid_0035&col01#stub0", "31" }, said);
        Assert.EndsWith(": succeeded", window.Result);
    }

    [Theory]
    [InlineData("button_ReadVersionHid")]
    [InlineData("button_ReadVersionDll")]
    [InlineData("button_CfuUpdate")]
    public void HidJobs_ListEveryDongle_AndFindNoneWhenNoneIsPlugged(string button)
    {
        Environment.SetEnvironmentVariable("DONGLE_STUB_COUNT", "2");
        // Box 1 follows the confirmation, and with two dongles it lists both paths joined by CRLF.
        Assert.Equal("\\\\?\\hid#vid_2e50&pid_0035&col01#stub0\r\n\\\\?\\hid#vid_2e50&pid_0035&col01#stub1", window.Click(button)[1]);

        Environment.SetEnvironmentVariable("DONGLE_STUB_COUNT", "0");
        // With no dongle, the list box reports none and the job fails.
        Assert.Equal("No HID devices found.", window.Click(button)[1]);
        Assert.EndsWith(": failed", window.Result);
    }

    [Fact]
    public void Updates_RefuseAMissingCfuFile()
    {
        File.Delete(Path.Combine(dir, "CFU_bank1.payload.bin"));

        // The folder update names the missing file by its full path.
        Assert.Equal(new[] { "Please generate the upgrade update.img file.:\r\n" + Path.Combine(dir, "CFU_bank1.payload.bin") },
            window.Click("button_UpdateFromFolder", dir));
        Assert.Equal("Update from folder: failed", window.Result);

        // Box 2 comes after the confirmation and the endpoint list. The CFU job reports bank 1's
        // error code as 10.
        Assert.Equal("RTKCFUAddImage (bank 1) failed: 10", window.Click("button_CfuUpdate")[2]);
        Assert.Equal("CFU firmware update: failed", window.Result);
    }
}
