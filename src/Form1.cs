/*
 * Each button runs one static job in FirmwarePackage or DongleUpdater on the path typed in the
 * text box, and the job's outcome goes to the result label. DongleUpdater reports progress through
 * its static StatusChanged event, which the form follows for its whole lifetime and shows on the
 * progress bar and the status label.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DongleUpdateRTK
{
    /// <summary>
    /// Main window: one button per job, the path typed into textBox_FilePathSet, the last result in
    /// label_Result and update progress in progressBar_Update and label_Status.
    /// </summary>
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // The context is taken after InitializeComponent and on the constructing thread, the
            // thread that owns the controls the status handler writes to.
            DongleUpdater.SetSyncContext(SynchronizationContext.Current);
            DongleUpdater.StatusChanged += DongleUpdater_StatusChanged;
            // StatusChanged is static. Without this, a closed form would stay referenced and a
            // later raise would write to its disposed controls.
            FormClosed += (sender, e) => DongleUpdater.StatusChanged -= DongleUpdater_StatusChanged;
        }

        private void DongleUpdater_StatusChanged(object sender, DongleUpdater.ProgressEventArgs e)
        {
            // The designer leaves the default range of 0 to 100, and Value throws outside it.
            // Raising 40, for example, sets the bar to 40.
            progressBar_Update.Value = e.Percentage;
            // Shows the enum member's name, so status 0 reads UPDATE_COMPLETE. A number with no
            // member shows as its digits.
            label_Status.Text = ((RtkHid.UPDATE_STATUS)e.Status).ToString();
        }

        private void ShowResult(string job, bool succeeded)
        {
            label_Result.Text = job + (succeeded ? ": succeeded" : ": failed");
        }

        private void button_CheckPackage_Click(object sender, EventArgs e)
        {
            ShowResult("Check and unpack package", FirmwarePackage.ValidateAndExtract(textBox_FilePathSet.Text));
        }

        private void button_ExtractPackage_Click(object sender, EventArgs e)
        {
            ShowResult("Unpack package", FirmwarePackage.ExtractPackageToFolder(textBox_FilePathSet.Text));
        }

        private void button_ShowManifest_Click(object sender, EventArgs e)
        {
            ShowResult("Show package manifest", FirmwarePackage.ExtractAndReadManifest(textBox_FilePathSet.Text));
        }

        private void button_DongleCount_Click(object sender, EventArgs e)
        {
            int count = DongleUpdater.GetConnectedDeviceCount();
            // A negative count means the call failed, while zero prints as "Number of dongles: 0".
            label_Result.Text = count < 0 ? "Number of dongles: unknown (error)" : "Number of dongles: " + count;
        }

        private void button_DongleVersion_Click(object sender, EventArgs e)
        {
            if (!DongleUpdater.TryGetFirmwareVersion(out string version))
            {
                label_Result.Text = "Dongle version: failed";
                return;
            }
            // A version that reads fine but is absent from LookupTable, such as 0.0.0 on a
            // never-updated dongle, gets the no-image text rather than "failed".
            label_Result.Text = DongleUpdater.LookupTable.TryGetValue(version, out string image)
                ? "Dongle version: " + version + ", image: " + image
                : "Dongle version: " + version + ", no image for this version";
        }

        private void button_UpdateFromFolder_Click(object sender, EventArgs e)
        {
            // RunUpdate joins the folder and the file names by plain concatenation.
            string folder = textBox_FilePathSet.Text;
            // C:\fw becomes C:\fw\, while C:\fw\ is kept as is.
            if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folder += Path.DirectorySeparatorChar;
            }
            ShowResult("Update from folder", DongleUpdater.RunUpdate(folder));
        }

        private void button_CheckDriver_Click(object sender, EventArgs e)
        {
            ShowResult("Check dongle driver", DongleUpdater.CheckDongleDriver());
        }

        private void button_ProgramDongle_Click(object sender, EventArgs e)
        {
            // Receives the text box itself, not its text.
            DongleUpdater.ProgramDongle(textBox_FilePathSet);
            // This text does not depend on the outcome, because nothing is taken from the call.
            label_Result.Text = "Program dongle: finished";
        }

        private void button_ReadVersionHid_Click(object sender, EventArgs e)
        {
            ShowResult("Read version (HID)", DongleUpdater.ReadDongleVersion());
        }

        private void button_ReadVersionDll_Click(object sender, EventArgs e)
        {
            ShowResult("Read version (HID, Dll)", DongleUpdater.ReadDongleVersionDll());
        }

        private void button_CfuUpdate_Click(object sender, EventArgs e)
        {
            ShowResult("CFU firmware update", DongleUpdater.PerformFirmwareUpdate());
        }
    }
}
