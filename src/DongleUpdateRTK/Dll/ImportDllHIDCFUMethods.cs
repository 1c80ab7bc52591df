/*
 * Gives managed forms of the native structures and Cdecl entry points of the RtkHid library, for
 * HID device discovery and component firmware update. The bit-field structs pack small fields into
 * one uint that masked getters read. The device configuration and component report embed
 * fixed-length arrays sized by RtkHid.NativeConsts, so their managed layout must match the native
 * one field for field. Per-device calls take the IntPtr handle that RTKCFUOpenEndPoint writes
 * back.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace DongleUpdateRTK.Dll
{
    /// <summary>
    /// With sequential layout and default packing, componentCount is at offset 0 and one padding
    /// byte follows. reserved0 is at 2 and bitvector1 at 4, for 8 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct COMPONENT_INFO_HEADER
    {
        public byte componentCount;
        public ushort reserved0;

        public uint bitvector1;
        /// <summary>
        /// protocolRevision is bits 0–3 of bitvector1, reserved1 bits 4–6 and extensionFlag bit 7;
        /// for bitvector1 = 0xA3 the getters return 3, 2 and 1.
        /// </summary>
        public uint protocolRevision
        {
            get
            {
                return (bitvector1 & 0x0000000F) >> 0;
            }
            set
            {
                bitvector1 |= (value << 0);
            }
        }

        public uint reserved1
        {
            get
            {
                return (bitvector1 & 0x00000070) >> 4;
            }
            set
            {
                bitvector1 |= (value << 4);
            }
        }

        public uint extensionFlag
        {
            get
            {
                return (bitvector1 & 0x00000080) >> 7;
            }
            set
            {
                bitvector1 |= (value << 7);
            }
        }
    };
    /// <summary>
    /// bitvector1 is at offset 0 and the three bytes follow at offsets 4, 5 and 6, padded to 8
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct COMPONENT_PROPERTY
    {
        public uint bitvector1;
        /// <summary>
        /// bank is bits 0–1, budRole bits 2–3 and vendorSpecific0 bits 4–7; for bitvector1 = 0x5E
        /// they read 2, 3 and 5.
        /// </summary>
        public uint bank
        {
            get
            {
                return (bitvector1 & 0x00000003) >> 0;
            }
            set
            {
                bitvector1 |= (value << 0);
            }
        }

        public uint budRole
        {
            get
            {
                return (bitvector1 & 0x0000000C) >> 2;
            }
            set
            {
                bitvector1 |= (value << 2);
            }
        }

        public uint vendorSpecific0
        {
            get
            {
                return (bitvector1 & 0x000000F0) >> 4;
            }
            set
            {
                bitvector1 |= (value << 4);
            }
        }

        public byte componentId;
        public byte platformId;
        public byte vendorSpecific1;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct HID_REPORRID_INFO
    {
        public ushort usage;
        public RtkHid.HID_P_TYPE inOutFeature;
    }

    /// <summary>
    /// Same native layout as RtkHid.HID_DEVICE_CONFIG, which the same library reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HID_DEVICE_CONFIG
    {
        public ushort vid;
        public ushort pid;
        public ushort usagePage;
        public ushort usageTlc;
        public byte reportNumber;
        /// <summary>
        /// The marshaler copies exactly MAX_REPORT_NUM inline elements, so a non-null reports array
        /// of any other length makes marshaling throw.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = RtkHid.NativeConsts.MAX_REPORT_NUM)]
        public HID_REPORRID_INFO[] reports;
        /// <summary>
        /// Marshaled as one byte instead of the four-byte BOOL that a bool struct field gets by
        /// default.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)] public bool IsCheckReport;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct COMPONENT_INFO_REPORT
    {
        public COMPONENT_INFO_HEADER header;
        /// <summary>
        /// Fixed at MAX_COMPONENT_NUM entries; when the report is passed by ref, the native side
        /// writes this inline block and it is copied back into a managed array of that length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = RtkHid.NativeConsts.MAX_COMPONENT_NUM)]
        public RtkHid.COMPONENT_VERSION_AND_PROPERTY[] componentVersionsAndProperty;
    }

    /// <summary>
    /// The HID and CFU calls of RTKHIDKit.dll in the forms DongleUpdater uses them.
    /// </summary>
    public static class ImportDllHIDCFUMethods
    {
        /// <summary>
        /// The pointer handed to RTKCFURegisterUpdateStatusCallback is valid only while this
        /// delegate object is alive, so keep a reference as long as native code may call it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UpdateStatusCallback(IntPtr hDevice, RtkHid.UPDATE_CALLBACK_INFO info);

        [DllImport(RtkHid.NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKHIDSetDeviceConstraint([In] HID_DEVICE_CONFIG config);

        [DllImport(RtkHid.NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKCFUInit(RtkHid.IC_PARTNUMBER partNum);

        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKCFUDeInit();

        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKHIDGetDeviceEPPathListSize();

        /// <summary>
        /// CharSet does not affect the raw pathList pointer, so the caller allocates that buffer,
        /// decodes the text in it and frees it.
        /// </summary>
        [DllImport(RtkHid.NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKHIDGetDeviceEPPathList(IntPtr pathList, int characterNum);

        /// <summary>
        /// hDevice is passed by reference so the native side can write the opened handle into the
        /// caller's variable.
        /// </summary>
        [DllImport(RtkHid.NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUOpenEndPoint([MarshalAs(UnmanagedType.LPWStr)] string devicePath, ref IntPtr hDevice);

        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUCloseEndPoint(IntPtr hDevice);

        /// <summary>
        /// Passed by ref, so the whole report, inline arrays included, is marshaled in and copied
        /// back after the call.
        /// </summary>
        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUGetDeivceDescription(IntPtr hDevice, ref COMPONENT_INFO_REPORT componentInfo);

        [DllImport(RtkHid.NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKCFUSetDeviceConfig([In] HID_DEVICE_CONFIG config);

        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKCFUSetUpdateConfig([In] RtkHid.UPDATE_CONFIG config);

        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUAddImageStart();

        [DllImport(RtkHid.NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUAddImage([MarshalAs(UnmanagedType.LPWStr)] string offerBin, [MarshalAs(UnmanagedType.LPWStr)] string payloadBin);

        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUAddImageStop();

        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFURegisterUpdateStatusCallback(IntPtr hDevice, UpdateStatusCallback callback);

        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUUnRegisterUpdateStatusCallback(IntPtr hDevice);

        [DllImport(RtkHid.NativeConsts.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUStartUpdate(IntPtr hDevice);
    }
}
