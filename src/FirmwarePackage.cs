/*
 * Checks and unpacks firmware update archives with Ionic.Zip and, in one check,
 * System.IO.Compression. ValidateAndExtract runs the full sequence. It checks the file, extension
 * and folder, then requires an encrypted archive that opens with ZipPassword, the four work
 * entries and a NodeRTK*.bin entry. It reads that entry as text and checks its HWVersion and
 * FWVersion values, then clears old work files next to the archive and extracts the four entries
 * there. Every method catches its own exceptions, shows a dialog and returns false or an empty
 * string, so a failing helper can produce two dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Xml;
using Microsoft.Win32;
using Ionic.Zip;
using ZipFile = Ionic.Zip.ZipFile;

internal class FirmwarePackage
{
    /// <summary>
    /// Shared by every Ionic read here and by PasswordMatches; as a mutable static, a change
    /// applies to all later calls.
    /// </summary>
    public static string ZipPassword = "<zip-password>";
    /// <summary>
    /// A selection pattern, not a literal name: the * matches any run of characters, so
    /// NodeRTK01.bin matches.
    /// </summary>
    public static string PackageEntryName = "NodeRTK*.bin";
	/// <summary>
	/// Deletes each of the four work files only if it exists, so a missing file is not an error. A
	/// throwing delete, for example on a file in use, shows a dialog and returns false, and files
	/// already deleted stay deleted.
	/// </summary>
	public static bool CleanupWorkFiles(string folder)
        {
            try
            {
                if (System.IO.File.Exists(folder + "//file1.bin"))
                {
                    System.IO.File.Delete(folder + "//file1.bin");
                }
                if (System.IO.File.Exists(folder + "//file2.bin"))
                {
                    System.IO.File.Delete(folder + "//file2.bin");
                }
                if (System.IO.File.Exists(folder + "//chimera.img"))
                {
                    System.IO.File.Delete(folder + "//chimera.img");
                }
                if (System.IO.File.Exists(folder + "//versionInfo.xml"))
                {
                    System.IO.File.Delete(folder + "//versionInfo.xml");
                }

                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// Matches the wildcard name with SelectEntries, as ReadEntryText does.
        /// </summary>
        public static bool HasPackageEntry(string path)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(path))
                {
                    // Listing entry names does not decrypt entry data, so a match here does not
                    // show that ZipPassword is right; PasswordMatches checks that.
                    zip.Password = FirmwarePackage.ZipPassword;
                    if (zip.SelectEntries(FirmwarePackage.PackageEntryName).Count > 0)
                    {

                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// ContainsEntry needs the exact entry name, and all four must be present for true; any one
        /// missing gives false without a dialog.
        /// </summary>
        public static bool HasRequiredEntriesIonic(string path)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(path))
                {
                    zip.Password = FirmwarePackage.ZipPassword;
                    if (zip.ContainsEntry("chimera.img") && zip.ContainsEntry("file1.bin") && zip.ContainsEntry("file2.bin") && zip.ContainsEntry("versionInfo.xml"))
                    {

                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;


            }
        }
        /// <summary>
        /// Returns the first NodeRTK*.bin entry, decrypted with ZipPassword, as text. An empty
        /// string means no entry matched or reading failed, and a dialog has already been shown.
        /// </summary>
        public static string ReadEntryText(string path)
        {
            try
            {
                ICollection<ZipEntry> entries;
                ZipEntry zipEntry;
                string UpdateId = "";
                using (ZipFile zip = ZipFile.Read(path))
                {
                    zip.Password = FirmwarePackage.ZipPassword;
                    entries = zip.SelectEntries(FirmwarePackage.PackageEntryName);
                    if (entries.Count > 0)
                    {
                        // If several entries match, only the first in the selected collection is
                        // read.
                        zipEntry = entries.First();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Không tìm thấy file ID.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return "";
                    }
                    using (var memoryStream = new MemoryStream())
                    {
                        zipEntry.Extract(memoryStream);
                        // ASCII decoding turns every byte above 127 into '?', so only plain ASCII
                        // content survives unchanged.
                        UpdateId = Encoding.ASCII.GetString(memoryStream.ToArray());
                    }
                }
                return UpdateId;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }
        }
        public static bool IsPasswordProtected(string path)
        {
            bool NoneEncryptedZip;
            try
            {
                // CheckZipPassword with an empty password is true when the entries open without
                // one, which this method reports as not protected; an exception also yields false.
                NoneEncryptedZip = ZipFile.CheckZipPassword(path, "");

                if (NoneEncryptedZip)
                    return false;
                else return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// True only for an encrypted archive that also opens with ZipPassword; an unencrypted
        /// archive gives false even though it would open.
        /// </summary>
        public static bool PasswordMatches(string path)
        {
            try
            {
                if (!IsPasswordProtected(path))
                    return false;
                return ZipFile.CheckZipPassword(path, FirmwarePackage.ZipPassword);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Có lỗi sảy ra trong quá trình kiểm tra file:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        public static bool ValidateAndExtract(string path)
        {
            try
            {
                if (System.IO.File.Exists(path) == false)
                {
                    System.Windows.Forms.MessageBox.Show("File không tồn tại:" + path, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // Lowercased first, so "FW.ZIP" passes; only the name is checked here, not the
                // content.
                if (System.IO.Path.GetExtension(path).ToLower() != ".zip")
                {
                    System.Windows.Forms.MessageBox.Show("File không phải dạng nén zip: " + path, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // The archive's own folder is where work files are deleted and extracted; a bare
                // file name gives an empty directory, which Directory.Exists rejects.
                string dir_chua_file_bin = System.IO.Path.GetDirectoryName(path);
                if (System.IO.Directory.Exists(dir_chua_file_bin) == false)
                {
                    System.Windows.Forms.MessageBox.Show("Thư mục không tồn tại: " + dir_chua_file_bin, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // IsPasswordProtected returns true when the archive does not open with an empty
                // password, so this rejects unencrypted archives before the real password is
                // tried.
                if (IsPasswordProtected(path) == false)
                {
                    System.Windows.Forms.MessageBox.Show("File không đúng định dạng.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                if (PasswordMatches(path) == false)
                {
                    System.Windows.Forms.MessageBox.Show("Sai mật khẩu bảo vệ file.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                if (HasRequiredEntriesIonic(path) == false)
                {
                    System.Windows.Forms.MessageBox.Show("File không có cấu trúc hợp lệ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                if (HasPackageEntry(path) == false)
                {
                    System.Windows.Forms.MessageBox.Show("File ID bị lỗi", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // The first NodeRTK*.bin entry is read as text and its HWVersion, FWVersion and
                // Identity values are looked up with XmlHelper.
                string UpdateId = ReadEntryText(path);
                string HwVersion = XmlHelper.GetXmlValue(UpdateId, "HWVersion");
                string FwVersion = XmlHelper.GetXmlValue(UpdateId, "FWVersion");
                string Identity = XmlHelper.GetXmlValue(UpdateId, "Identity");

                // A case-insensitive substring test, so "RTKBase_V3.1" passes while "rtkbase_v2"
                // fails.
                if (!HwVersion.ToLower().Contains("rtkbase_v3"))
                {
                    System.Windows.Forms.MessageBox.Show("Sai phần cứng.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // An exact match after lowercasing, so "GNSS" passes and "gnss2" fails.
                if (FwVersion.ToLower() != "gnss")
                {
                    System.Windows.Forms.MessageBox.Show("Sai phần mềm.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Clearing runs only after every check has passed, and a failed delete stops the
                // method before anything is extracted.
                if (CleanupWorkFiles(dir_chua_file_bin) == false)
                    return false;
                using (ZipFile zip = ZipFile.Read(path))
                {
                    zip.Password = ZipPassword;
                    // Extracts the same four names HasRequiredEntriesIonic checked, each decrypted
                    // with ZipPassword into the archive's folder.
                    zip.ExtractSelectedEntries("chimera.img", "", dir_chua_file_bin);
                    zip.ExtractSelectedEntries("file1.bin", "", dir_chua_file_bin);
                    zip.ExtractSelectedEntries("file2.bin", "", dir_chua_file_bin);
                    zip.ExtractSelectedEntries("versionInfo.xml", "", dir_chua_file_bin);

                }
                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Có lỗi sảy ra trong quá trình giải nén file:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// Reads the archive at path, extracts its .bin entries into a fixed folder and shows each
        /// value in a dialog.
        /// </summary>
        public static bool ExtractAndReadManifest(string path)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(path))
                {
                    zip.Password = ZipPassword;
                    // Entries go to this fixed folder, not the archive's folder as in the other
                    // extract methods.
                    string extractFolder = "D:\\test2";
                    Console.WriteLine("There are {0} entries in the zip file.", zip.Entries.Count);
                    foreach (ZipEntry entry in zip)
                    {
                        // EndsWith here is case-sensitive, so an entry named "FILE.BIN" is
                        // skipped.
                        if (entry.FileName.EndsWith(".bin"))
                        {
                            // An existing copy is deleted first so the extraction does not meet a
                            // file already at that path.
                            String zipFileToDelete = Path.Combine(extractFolder, entry.FileName);
                            if (System.IO.File.Exists(zipFileToDelete))
                            {
                                System.IO.File.Delete(zipFileToDelete);
                            }
                            entry.Extract(extractFolder);
                        }
                        if (entry.FileName.EndsWith("versionInfo.xml"))
                        {
                            MemoryStream stream = new MemoryStream();
                            entry.Extract(stream);
                            stream.Close();
                            // MemoryStream.ToArray still returns the data after Close, so the
                            // order of these two lines does not lose content.
                            string strContent = Encoding.ASCII.GetString(stream.ToArray());
                            System.Windows.Forms.MessageBox.Show(strContent);
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(strContent);
                           

                            string HwVersion = "";
                            // An absolute path from the document root; when the root or child
                            // element is missing, the value stays empty instead of throwing.
                            XmlNode nodeHWVersion = doc.DocumentElement.SelectSingleNode("/FENRELIODevice/HWVersion");
                            if (nodeHWVersion != null)
                            {
                                HwVersion = nodeHWVersion.InnerText;
                            }

                            string Identity = "";
                            XmlNode nodeIdentity = doc.DocumentElement.SelectSingleNode("/FENRELIODevice/Identity");
                            if (nodeIdentity != null)
                            {
                                Identity = nodeIdentity.InnerText;
                            }

                            System.Windows.Forms.MessageBox.Show(HwVersion +" - " + Identity);
                        }
                    }
                    // Returns true once all entries are walked, even when no versionInfo.xml entry
                    // was found.
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// ZipArchive reads entry names from the central directory without a password, so this
        /// check also works on encrypted archives. GetEntry needs each exact, case-sensitive name.
        /// </summary>
        public static bool HasRequiredEntriesBcl(string path)
        {
            try
            {
                using (ZipArchive za = System.IO.Compression.ZipFile.OpenRead(path))
                {
                    if (za.GetEntry("chimera.img") != null && za.GetEntry("file1.bin") != null && za.GetEntry("file2.bin") != null && za.GetEntry("versionInfo.xml") != null)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// Does no password or version checks. Entries are decrypted with ZipPassword where they are
        /// encrypted, and files left in the folder by an earlier run are overwritten.
        /// </summary>
        public static bool ExtractPackageToFolder(string path)
        {
            try
            {
                if (System.IO.File.Exists(path) == false)
                {
                    System.Windows.Forms.MessageBox.Show("File không tồn tại:" + path, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                if (System.IO.Path.GetExtension(path).ToLower() != ".zip")
                {
                    System.Windows.Forms.MessageBox.Show("File không phải dạng nén zip: " + path, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                string dir_chua_file_bin = System.IO.Path.GetDirectoryName(path);
                if (System.IO.Directory.Exists(dir_chua_file_bin) == false)
                {
                    System.Windows.Forms.MessageBox.Show("Thư mục không tồn tại: " + dir_chua_file_bin, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // Unlike ValidateAndExtract, this checks only that the four entries exist;
                // encryption and the ID entry are not checked.
                if (HasRequiredEntriesBcl(path) == false)
                {
                    System.Windows.Forms.MessageBox.Show("File không có cấu trúc hợp lệ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // Only the four work files are deleted here; other files with names from the
                // archive are replaced by the overwrite option below.
                if (CleanupWorkFiles(dir_chua_file_bin) == false)
                    return false;
                using (ZipFile zip = ZipFile.Read(path))
                {
                    zip.Password = ZipPassword;
                    // Extracts every entry, not just the four required ones, keeping each entry's
                    // path inside the archive under the folder.
                    zip.ExtractAll(dir_chua_file_bin, ExtractExistingFileAction.OverwriteSilently);
                }

                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\n " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

    }
