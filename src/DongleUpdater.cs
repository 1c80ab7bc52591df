/*
 * Runs dongle firmware work for a Windows Forms app through two native paths. One is
 * DongleInterop.BdLib, which reads the device count and version and runs a whole update with a
 * progress delegate. The other is the step-by-step RtkHid/CFU sequence: set the HID constraint,
 * init, enumerate endpoints, open one, query or update it, close and deinit. Progress from either
 * library becomes ProgressEventArgs on the static StatusChanged event, and RaiseStatusChanged
 * posts BdLib progress to the context given to SetSyncContext when there is one. Most methods
 * report failures in message boxes and return false, -1 or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DongleUpdateRTK.Dll;
using COMPONENT_VERSION_AND_PROPERTY = RtkHid.COMPONENT_VERSION_AND_PROPERTY;
using HID_P_TYPE = RtkHid.HID_P_TYPE;
using IC_PARTNUMBER = RtkHid.IC_PARTNUMBER;
using UPDATE_CALLBACK_INFO = RtkHid.UPDATE_CALLBACK_INFO;
using UPDATE_CONFIG = RtkHid.UPDATE_CONFIG;

internal class DongleUpdater
{
    /// <summary>
    /// Endpoint handle shared by all three CFU methods. RTKCFUOpenEndPoint fills it, and each later
    /// call in the same method uses it. Every path past a successful open closes it before DeInit,
    /// but it is never reset to IntPtr.Zero.
    /// </summary>
    private static IntPtr RTKCFUHandle = IntPtr.Zero;
    /// <summary>
    /// Holds the delegate passed to RTKCFURegisterUpdateStatusCallback, so it stays reachable while
    /// the native side may still call it.
    /// </summary>
    private static ImportDllHIDCFUMethods.UpdateStatusCallback m_UpdateStatusCallback;
    /// <summary>
    /// The static field keeps the delegate given to BdLib.SetCallback reachable. RunUpdate and
    /// ProgramDongle replace it before registering, while CheckDongleDriver registers whichever
    /// instance is current.
    /// </summary>
    private static DongleInterop.BdLib.ProgressCallback m_ProgressCallback = new DongleInterop.BdLib.ProgressCallback(RaiseStatusChanged);
    /// <summary>
    /// When this is null, RaiseStatusChanged raises the event on whatever thread the native
    /// callback runs on.
    /// </summary>
    private static SynchronizationContext m_SynchronizationContext;

    public static ReadOnlyDictionary<string, string> LookupTable = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>()
    {
        { "31.0.0", "RTL8762DKLE_v6.02_picture_20200101" },
        { "31.0.1", "RTL8762DKLE_v6.02_picture_20200101" }
    });

    public static event EventHandler<ProgressEventArgs> StatusChanged;

    public static void SetSyncContext(SynchronizationContext synchronizationContext)
    {
        m_SynchronizationContext = synchronizationContext;
    }

    /// <summary>
    /// Returns -1 after an error box when the native call throws, which keeps a failure apart from
    /// zero devices.
    /// </summary>
    public static int GetConnectedDeviceCount()
    {
        try
        {
            return DongleInterop.BdLib.GetNumberConnectedDevices();
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Failed to read the hDongle version information, but the Dongle vendor command may not be running properly.\r\n{ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return -1;
        }
    }

    /// <summary>
    /// On success, version is the ANSI string at the pointer BdLib returns, or null if that pointer
    /// is zero. On any exception it shows a box, sets version to an empty string and returns false.
    /// </summary>
    public static bool TryGetFirmwareVersion(out string version)
    {
        try
        {
            IntPtr ptr = DongleInterop.BdLib.GetFirmwareVersion();
            version = Marshal.PtrToStringAnsi(ptr);

            return true;
        }
        catch (System.Exception ex)
        {
            MessageBox.Show($"Failed to read the Dongle version information, but the Dongle vendor command may not be running properly.\r\n{ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            version = "";
            return false;
        }
    }

    // 處理執行緒跨執行緒互動UI物件
    public static void RaiseStatusChanged(int percentage, int status)
    {
        // Wraps the BdLib progress values in ProgressEventArgs. With a context the event is posted
        // and runs later there; without one, handlers run now on the caller's thread. The catch
        // only sees exceptions from the direct call or from Post itself, because one thrown inside
        // the posted delegate surfaces on the context's thread. With no subscriber StatusChanged
        // is null, so invoking it throws.
        try
        {
            // In the default unchecked context a status of -1 becomes 4294967295.
            var eventArgs = new ProgressEventArgs(percentage, (uint)status);
            if (m_SynchronizationContext != null)
            {
                m_SynchronizationContext.Post(new SendOrPostCallback(delegate (object state)
                {
                    StatusChanged(null, eventArgs);
                }), null);
            }
            else
            {
                StatusChanged(null, eventArgs);
            }
        }
        catch (Exception ex)
        {
            if (m_SynchronizationContext != null)
            {
                m_SynchronizationContext.Post(new SendOrPostCallback(delegate (object state)
                {
                    MessageBox.Show($"Firmware update error.\r\n{ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }), null);
            }
            else
            {
                MessageBox.Show($"Firmware update error.\r\n{ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// FilePathSet is joined to each name by plain concatenation, so it must end with a separator.
    /// "C:\img\" gives "C:\img\CFU_bank0.offer.bin", but "C:\img" passes Directory.Exists and then
    /// gives "C:\imgCFU_bank0.offer.bin", which fails File.Exists. The four files are checked in
    /// bank 0 then bank 1 order, offer before payload, and the first missing one is named.
    /// </summary>
    public static bool RunUpdate(string FilePathSet)
    {
        try
        {
            if (!Directory.Exists(FilePathSet))
            {
                MessageBox.Show($"Please generate the upgrade update.img file.:\r\nhttps://wiki.example/update-image\r\n{FilePathSet}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            string OfferBank0FilePath = FilePathSet + UpdateFileNames.Bank0OfferFile;
            string payloadBank0FilePath = FilePathSet + UpdateFileNames.Bank0PayloadFile;
            string OfferBank1FilePath = FilePathSet + UpdateFileNames.Bank1OfferFile;
            string payloadBank1FilePath = FilePathSet + UpdateFileNames.Bank1PayloadFile;
            if (!File.Exists(OfferBank0FilePath))
            {
                MessageBox.Show($"Please generate the upgrade update.img file.:\r\n{OfferBank0FilePath}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (!File.Exists(payloadBank0FilePath))
            {
                MessageBox.Show($"Please generate the upgrade update.img file.:\r\n{payloadBank0FilePath}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (!File.Exists(OfferBank1FilePath))
            {
                MessageBox.Show($"Please generate the upgrade update.img file.:\r\n{OfferBank1FilePath}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (!File.Exists(payloadBank1FilePath))
            {
                MessageBox.Show($"Please generate the upgrade update.img file.:\r\n{payloadBank1FilePath}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // A fresh delegate goes into the static field before registration, so the instance the
            // native library holds stays reachable for the whole update.
            m_ProgressCallback = new DongleInterop.BdLib.ProgressCallback(RaiseStatusChanged);
            DongleInterop.BdLib.SetCallback(m_ProgressCallback);

            // A false result is reported and returns false; exceptions from the native call land
            // in the catch below.
            if (!DongleInterop.BdLib.UpdateFirmware(OfferBank0FilePath, payloadBank0FilePath, OfferBank1FilePath, payloadBank1FilePath))
            {
                MessageBox.Show("Please generate the upgrade crcfile.bin file.:", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Firmware update error.\r\n{ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
    }

    /// <summary>
    /// Runs the same BdLib update but with bare file names, which resolve against the current
    /// working directory. It registers the existing m_ProgressCallback instance without making a
    /// new one, and reports either outcome in a box.
    /// </summary>
    public static bool CheckDongleDriver()
    {
        try
        {
            string offerBank0 = UpdateFileNames.Bank0OfferFile;
            string payloadBank0 = UpdateFileNames.Bank0PayloadFile;
            string offerBank1 = UpdateFileNames.Bank1OfferFile;
            string payloadBank1 = UpdateFileNames.Bank1PayloadFile;

            DongleInterop.BdLib.SetCallback(m_ProgressCallback);

            bool result = DongleInterop.BdLib.UpdateFirmware(offerBank0, payloadBank0, offerBank1, payloadBank1);

            if (result == false)
            {
                MessageBox.Show("Failed to update the firmware, but the Dongle vendor command may not be running properly.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else
            {
                MessageBox.Show("Firmware updated successfully.", "OK", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show($"Failed to update the  Dongle firmware, but the Dongle vendor command may not be running properly.\r\n{ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
    }

    /// <summary>
    /// The first box has only an OK button, so closing it always continues. The paths are not
    /// checked for existence before UpdateFirmware gets them. Reading the text box is a control
    /// access, which WinForms expects on the control's owning thread.
    /// </summary>
    public static void ProgramDongle(TextBox textBox_FilePathSet)
    {
        try
        {
            MessageBox.Show("The dongle firmware will now be programmed. Click OK to continue.");

            m_ProgressCallback = new DongleInterop.BdLib.ProgressCallback(RaiseStatusChanged);
            DongleInterop.BdLib.SetCallback(m_ProgressCallback);

            // The files are taken from the folder typed into the text box; an empty box leaves
            // bare names, which resolve relative to the current directory.
            string offerBank0 = Path.Combine(textBox_FilePathSet.Text, UpdateFileNames.Bank0OfferFile);
            string payloadBank0 = Path.Combine(textBox_FilePathSet.Text, UpdateFileNames.Bank0PayloadFile);
            string offerBank1 = Path.Combine(textBox_FilePathSet.Text, UpdateFileNames.Bank1OfferFile);
            string payloadBank1 = Path.Combine(textBox_FilePathSet.Text, UpdateFileNames.Bank1PayloadFile);

            if (!DongleInterop.BdLib.UpdateFirmware(offerBank0, payloadBank0, offerBank1, payloadBank1))
            {
                MessageBox.Show("Failed to program the dongle firmware.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show("Dongle firmware programmed successfully.", "OK", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Failed to program the dongle firmware.\r\n{ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Reads one version number through RtkHid.NativeMethods, though the endpoint list itself comes
    /// from ImportDllHIDCFUMethods. Each non-zero native return shows a box, undoes the steps done
    /// so far and returns false. Exceptions are not caught and reach the caller.
    /// </summary>
    public static bool ReadDongleVersion()
    {
        MessageBox.Show("Click OK to read the dongle version.");

        // The same constraint values are repeated in ReadDongleVersionDll and
        // PerformFirmwareUpdate.
        var config = new RtkHid.HID_DEVICE_CONFIG();
        config.Vid = 0x2E50;
        config.Pid = 0x35;
        config.UsagePage = 0xFF0B;
        config.UsageTlc = 0x104;
        config.ReportNumber = 0x05;
        // The array has the fixed size of the native struct's field, but only the first five
        // entries are filled.
        config.Reports = new RtkHid.HID_REPORRID_INFO[RtkHid.NativeConsts.MAX_REPORT_NUM];
        config.Reports[0] = new RtkHid.HID_REPORRID_INFO { Usage = 0x62, inOutFeature = RtkHid.HID_P_TYPE.Hid_Feature };
        config.Reports[1] = new RtkHid.HID_REPORRID_INFO { Usage = 0x8A, inOutFeature = RtkHid.HID_P_TYPE.Hid_Input };
        config.Reports[2] = new RtkHid.HID_REPORRID_INFO { Usage = 0x66, inOutFeature = RtkHid.HID_P_TYPE.Hid_Input };
        config.Reports[3] = new RtkHid.HID_REPORRID_INFO { Usage = 0x8E, inOutFeature = RtkHid.HID_P_TYPE.Hid_Output };
        config.Reports[4] = new RtkHid.HID_REPORRID_INFO { Usage = 0x61, inOutFeature = RtkHid.HID_P_TYPE.Hid_Output };

        RtkHid.NativeMethods.RTKHIDSetDeviceConstraint(config);
        // Init must come after the device constraint is set and before enumeration; every path
        // after it ends with DeInit.
        RtkHid.NativeMethods.RTKCFUInit(RtkHid.IC_PARTNUMBER.PARTNUMBER_8763E_PROXY);

        // A size of zero or less covers both no device and an error return, and only DeInit is
        // needed to undo Init.
        int listSize = RtkHid.NativeMethods.RTKHIDGetDeviceEPPathListSize();
        if (listSize <= 0)
        {
            MessageBox.Show(@"No HID devices found.");
            RtkHid.NativeMethods.RTKCFUDeInit();
            return false;
        }

        // The buffer holds listSize two-byte UTF-16 characters: null-terminated paths stored back
        // to back.
        var ptrBuffer = Marshal.AllocHGlobal(listSize * 2);
        if (ImportDllHIDCFUMethods.RTKHIDGetDeviceEPPathList(ptrBuffer, listSize) != 0)
        {
            Marshal.FreeHGlobal(ptrBuffer);
            MessageBox.Show("Unable to detect HID device!");
            RtkHid.NativeMethods.RTKCFUDeInit();
            return false;
        }

        List<string> epPathList = new List<string>();
        int txtIndex = 0;
        // txtIndex is a byte offset, so it is compared with the buffer's size in bytes.
        while (txtIndex < listSize * 2)
        {
            // Each step skips the string plus its terminator. For listSize 5 holding "ab\0c\0" (10
            // bytes), the first pass reads "ab" and advances 6 bytes. The second reads "c" and
            // advances 4 to reach 10, which ends the loop.
            var devPath = Marshal.PtrToStringUni(ptrBuffer + txtIndex);
            epPathList.Add(devPath);
            txtIndex += (devPath.Length + 1) * 2;
        }

        // The paths are already copied into managed strings, so the buffer can be freed before any
        // endpoint work.
        Marshal.FreeHGlobal(ptrBuffer);
        var endpointPaths = epPathList.ToArray();

        if (endpointPaths == null || endpointPaths.Length == 0)
        {
            MessageBox.Show("No HID device detected! Please update dongle driver or multi usb in driver(libusb).");
            RtkHid.NativeMethods.RTKCFUDeInit();
            return false;
        }

        // All found paths are shown, but only endpointPaths[0] is opened.
        MessageBox.Show(string.Join("\r\n", endpointPaths));

        // Open end point
        if (RtkHid.NativeMethods.RTKCFUOpenEndPoint(endpointPaths[0], out RTKCFUHandle) != 0)
        {
            MessageBox.Show("RTKCFUOpenEndPoint failed.");
            RtkHid.NativeMethods.RTKCFUDeInit();
            return false;
        }

        // Get dongle vendor command version
        var getResult = new RtkHid.COMPONENT_INFO_REPORT();
        getResult.header = new RtkHid.COMPONENT_INFO_HEADER();
        // The array has the fixed size of the native report that the call fills.
        getResult.componentVersionsAndProperty = new RtkHid.COMPONENT_VERSION_AND_PROPERTY[RtkHid.NativeConsts.MAX_COMPONENT_NUM];
        // On failure, close runs before DeInit, undoing open and init in reverse order.
        if (RtkHid.NativeMethods.RTKCFUGetDeivceDescription(RTKCFUHandle, ref getResult) != 0)
        {
            MessageBox.Show("Failed to read dongle version status, try again.");
            RtkHid.NativeMethods.RTKCFUCloseEndPoint(RTKCFUHandle);
            RtkHid.NativeMethods.RTKCFUDeInit();
            return false;
        }

        var version = getResult.componentVersionsAndProperty[0].ComponentVersion;
        MessageBox.Show(version.major.ToString());

        // Close end point
        if (RtkHid.NativeMethods.RTKCFUCloseEndPoint(RTKCFUHandle) != 0)
        {
            MessageBox.Show("RTKCFUCloseEndPoint failed.");
        }

        // A failed close is only reported; DeInit still runs and the method returns true because
        // the version was read.
        RtkHid.NativeMethods.RTKCFUDeInit();
        return true;
    }

    /// <summary>
    /// Same sequence and results as ReadDongleVersion, but every call goes through
    /// ImportDllHIDCFUMethods with its lowercase-field HID_DEVICE_CONFIG. The handle is passed by
    /// ref instead of out, and exceptions again reach the caller.
    /// </summary>
    public static bool ReadDongleVersionDll()
    {
        MessageBox.Show("Click OK to read the dongle version.");

        var config = new HID_DEVICE_CONFIG();
        config.vid = 0x2E50;
        config.pid = 0x35;
        config.usagePage = 0xFF0B;
        config.usageTlc = 0x104;
        config.reportNumber = 0x05;
        config.reports = new HID_REPORRID_INFO[RtkHid.NativeConsts.MAX_REPORT_NUM];
        config.reports[0] = new HID_REPORRID_INFO { usage = 0x62, inOutFeature = HID_P_TYPE.Hid_Feature };
        config.reports[1] = new HID_REPORRID_INFO { usage = 0x8A, inOutFeature = HID_P_TYPE.Hid_Input };
        config.reports[2] = new HID_REPORRID_INFO { usage = 0x66, inOutFeature = HID_P_TYPE.Hid_Input };
        config.reports[3] = new HID_REPORRID_INFO { usage = 0x8E, inOutFeature = HID_P_TYPE.Hid_Output };
        config.reports[4] = new HID_REPORRID_INFO { usage = 0x61, inOutFeature = HID_P_TYPE.Hid_Output };

        ImportDllHIDCFUMethods.RTKHIDSetDeviceConstraint(config);
        ImportDllHIDCFUMethods.RTKCFUInit(IC_PARTNUMBER.PARTNUMBER_8763E_PROXY);

        int listSize = ImportDllHIDCFUMethods.RTKHIDGetDeviceEPPathListSize();
        if (listSize <= 0)
        {
            MessageBox.Show(@"No HID devices found.");
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        // Buffer sizing and parsing match ReadDongleVersion: listSize two-byte characters, read as
        // consecutive null-terminated strings.
        var ptrBuffer = Marshal.AllocHGlobal(listSize * 2);
        if (ImportDllHIDCFUMethods.RTKHIDGetDeviceEPPathList(ptrBuffer, listSize) != 0)
        {
            Marshal.FreeHGlobal(ptrBuffer);
            MessageBox.Show("Unable to detect HID device!");
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        List<string> epPathList = new List<string>();
        int txtIndex = 0;
        while (txtIndex < listSize * 2)
        {
            var devPath = Marshal.PtrToStringUni(ptrBuffer + txtIndex);
            epPathList.Add(devPath);
            txtIndex += (devPath.Length + 1) * 2;
        }

        Marshal.FreeHGlobal(ptrBuffer);
        var endpointPaths = epPathList.ToArray();

        if (endpointPaths == null || endpointPaths.Length == 0)
        {
            MessageBox.Show("No HID device detected! Please update dongle driver or multi usb in driver(libusb).");
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        MessageBox.Show(string.Join("\r\n", endpointPaths));

        // Open end point
        if (ImportDllHIDCFUMethods.RTKCFUOpenEndPoint(endpointPaths[0], ref RTKCFUHandle) != 0)
        {
            MessageBox.Show("RTKCFUOpenEndPoint failed.");
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        // Get dongle vendor command version
        var getResult = new COMPONENT_INFO_REPORT();
        getResult.header = new COMPONENT_INFO_HEADER();
        getResult.componentVersionsAndProperty = new COMPONENT_VERSION_AND_PROPERTY[RtkHid.NativeConsts.MAX_COMPONENT_NUM];
        // A failed query closes the endpoint and then deinitializes; after success, a failed close
        // is only reported and the method still returns true.
        if (ImportDllHIDCFUMethods.RTKCFUGetDeivceDescription(RTKCFUHandle, ref getResult) != 0)
        {
            MessageBox.Show("Failed to read dongle version status, try again.");
            ImportDllHIDCFUMethods.RTKCFUCloseEndPoint(RTKCFUHandle);
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        var version = getResult.componentVersionsAndProperty[0].ComponentVersion;
        MessageBox.Show(version.major.ToString());

        // Close end point
        if (ImportDllHIDCFUMethods.RTKCFUCloseEndPoint(RTKCFUHandle) != 0)
        {
            MessageBox.Show("RTKCFUCloseEndPoint failed.");
        }

        ImportDllHIDCFUMethods.RTKCFUDeInit();
        return true;
    }

    /// <summary>
    /// The native update calls this with its progress and the first argument is ignored. Each call
    /// is logged to the console, then StatusChanged is raised directly on the calling thread,
    /// bypassing m_SynchronizationContext, so handlers that touch controls must marshal for
    /// themselves. The null check skips the event when nobody subscribes.
    /// </summary>
    private static void UpdateStatusCallback(IntPtr _, UPDATE_CALLBACK_INFO info)
    {
        var message = "Status : " + info.status.ToString() + "  Percentage : " + info.percentage.ToString();
        Console.WriteLine(message);
        if (StatusChanged == null) return;
        var eventArgs = new ProgressEventArgs(info.percentage, info.status);
        StatusChanged(null, eventArgs);
    }

    /// <summary>
    /// Runs the full update in this order: constraint and init, endpoint enumeration, device and
    /// update config, images for both banks, then open, register callback, start, unregister, close
    /// and deinit. Each failure shows the native status and undoes what has been set up. Before the
    /// endpoint opens only DeInit runs; after that, close comes before DeInit, and once the
    /// callback is registered it is unregistered first. Image files are bare names, resolved
    /// against the current working directory.
    /// </summary>
    public static bool PerformFirmwareUpdate()
    {
        MessageBox.Show("Click OK to start the dongle firmware update.");

        var config = new HID_DEVICE_CONFIG();
        config.vid = 0x2E50;
        config.pid = 0x35;
        config.usagePage = 0xFF0B;
        config.usageTlc = 0x104;
        config.reportNumber = 0x05;
        config.reports = new HID_REPORRID_INFO[RtkHid.NativeConsts.MAX_REPORT_NUM];
        config.reports[0] = new HID_REPORRID_INFO { usage = 0x62, inOutFeature = HID_P_TYPE.Hid_Feature };
        config.reports[1] = new HID_REPORRID_INFO { usage = 0x8A, inOutFeature = HID_P_TYPE.Hid_Input };
        config.reports[2] = new HID_REPORRID_INFO { usage = 0x66, inOutFeature = HID_P_TYPE.Hid_Input };
        config.reports[3] = new HID_REPORRID_INFO { usage = 0x8E, inOutFeature = HID_P_TYPE.Hid_Output };
        config.reports[4] = new HID_REPORRID_INFO { usage = 0x61, inOutFeature = HID_P_TYPE.Hid_Output };

        ImportDllHIDCFUMethods.RTKHIDSetDeviceConstraint(config);
        ImportDllHIDCFUMethods.RTKCFUInit(IC_PARTNUMBER.PARTNUMBER_8763E_PROXY);

        int listSize = ImportDllHIDCFUMethods.RTKHIDGetDeviceEPPathListSize();
        if (listSize <= 0)
        {
            MessageBox.Show(@"No HID devices found.");
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        var ptrBuffer = Marshal.AllocHGlobal(listSize * 2);
        int retStatus = ImportDllHIDCFUMethods.RTKHIDGetDeviceEPPathList(ptrBuffer, listSize);
        if (retStatus != 0)
        {
            Marshal.FreeHGlobal(ptrBuffer);
            MessageBox.Show("Unable to detect HID device!");
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        List<string> epPathList = new List<string>();
        int txtIndex = 0;
        while (txtIndex < listSize * 2)
        {
            var devPath = Marshal.PtrToStringUni(ptrBuffer + txtIndex);
            epPathList.Add(devPath);
            txtIndex += (devPath.Length + 1) * 2;
        }

        Marshal.FreeHGlobal(ptrBuffer);
        var endpointPaths = epPathList.ToArray();

        if (endpointPaths == null || endpointPaths.Length == 0)
        {
            MessageBox.Show("No HID device detected! Please update dongle driver or multi usb in driver(libusb).");
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        MessageBox.Show(string.Join("\r\n", endpointPaths));

        // The same config object, now with IsCheckReport false, is applied as the device config
        // after enumeration and before any image is added.
        config.IsCheckReport = false;
        ImportDllHIDCFUMethods.RTKCFUSetDeviceConfig(config);
        // All three force flags are set to true for every update this method runs.
        ImportDllHIDCFUMethods.RTKCFUSetUpdateConfig(new UPDATE_CONFIG
        {
            forceIgnoreVersion = true,
            forceIgnorePlatformID = true,
            forceReset = true
        });

        // Images have to be added between AddImageStart and AddImageStop, bank 0 before bank 1.
        retStatus = ImportDllHIDCFUMethods.RTKCFUAddImageStart();
        if (retStatus != 0)
        {
            MessageBox.Show("RTKCFUAddImageStart failed: " + retStatus.ToString());
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        string offerBank0 = UpdateFileNames.Bank0OfferFile;
        string payloadBank0 = UpdateFileNames.Bank0PayloadFile;
        // Each call pairs one offer file with its payload. A failure returns after DeInit without
        // calling AddImageStop.
        retStatus = ImportDllHIDCFUMethods.RTKCFUAddImage(offerBank0, payloadBank0);
        if (retStatus != 0)
        {
            MessageBox.Show("RTKCFUAddImage (bank 0) failed: " + retStatus.ToString());
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        string offerBank1 = UpdateFileNames.Bank1OfferFile;
        string payloadBank1 = UpdateFileNames.Bank1PayloadFile;
        retStatus = ImportDllHIDCFUMethods.RTKCFUAddImage(offerBank1, payloadBank1);
        if (retStatus != 0)
        {
            MessageBox.Show("RTKCFUAddImage (bank 1) failed: " + retStatus.ToString());
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        retStatus = ImportDllHIDCFUMethods.RTKCFUAddImageStop();
        if (retStatus != 0)
        {
            MessageBox.Show("RTKCFUAddImageStop failed: " + retStatus.ToString());
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        // Open end point
        retStatus = ImportDllHIDCFUMethods.RTKCFUOpenEndPoint(endpointPaths[0], ref RTKCFUHandle);
        if (retStatus != 0)
        {
            MessageBox.Show("RTKCFUOpenEndPoint failed.");
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        // The static field keeps the delegate reachable while its native function pointer stays
        // registered.
        m_UpdateStatusCallback = new ImportDllHIDCFUMethods.UpdateStatusCallback(UpdateStatusCallback);
        retStatus = ImportDllHIDCFUMethods.RTKCFURegisterUpdateStatusCallback(RTKCFUHandle, m_UpdateStatusCallback);
        if (retStatus != 0)
        {
            MessageBox.Show("RTKCFURegisterUpdateStatusCallback failed: " + retStatus.ToString());
            ImportDllHIDCFUMethods.RTKCFUCloseEndPoint(RTKCFUHandle);
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        // The callback is unregistered as soon as StartUpdate returns. On a start failure,
        // unregister runs before close so teardown mirrors setup.
        retStatus = ImportDllHIDCFUMethods.RTKCFUStartUpdate(RTKCFUHandle);
        if (retStatus != 0)
        {
            MessageBox.Show("RTKCFUStartUpdate failed: " + retStatus.ToString());
            ImportDllHIDCFUMethods.RTKCFUUnRegisterUpdateStatusCallback(RTKCFUHandle);
            ImportDllHIDCFUMethods.RTKCFUCloseEndPoint(RTKCFUHandle);
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        retStatus = ImportDllHIDCFUMethods.RTKCFUUnRegisterUpdateStatusCallback(RTKCFUHandle);
        if (retStatus != 0)
        {
            MessageBox.Show("RTKCFUUnRegisterUpdateStatusCallback failed: " + retStatus.ToString());
            ImportDllHIDCFUMethods.RTKCFUCloseEndPoint(RTKCFUHandle);
            ImportDllHIDCFUMethods.RTKCFUDeInit();
            return false;
        }

        // Close end point
        retStatus = ImportDllHIDCFUMethods.RTKCFUCloseEndPoint(RTKCFUHandle);
        if (retStatus != 0)
        {
            MessageBox.Show("RTKCFUCloseEndPoint failed.");
        }

        // A failed close is reported but the update still counts: DeInit runs and the method
        // returns true.
        ImportDllHIDCFUMethods.RTKCFUDeInit();
        return true;
    }

    /// <summary>
    /// Immutable percentage and status pair, set once in the constructor and exposed only through
    /// read-only properties.
    /// </summary>
    internal class ProgressEventArgs : EventArgs
    {
        private readonly int _percentage;
        public int Percentage { get { return _percentage; } }
        private readonly uint _status;
        public uint Status { get { return _status; } }

        public ProgressEventArgs(int percentage, uint status)
        {
            this._percentage = percentage;
            this._status = status;
        }
    }

    /// <summary>
    /// The four file names every update path uses: an offer and a payload for each of bank 0 and
    /// bank 1. They have no directory part, so callers prefix a folder or leave them relative to
    /// the working directory.
    /// </summary>
    public struct UpdateFileNames
    {
        public const string Bank0OfferFile = "CFU_bank0.offer.bin";
        public const string Bank0PayloadFile = "CFU_bank0.payload.bin";
        public const string Bank1OfferFile = "CFU_bank1.offer.bin";
        public const string Bank1PayloadFile = "CFU_bank1.payload.bin";
    }
}
