/*
 * Defines the constants, enums, structs and callback delegate that the RTKHIDKit.dll imports
 * exchange with native code. Each struct's field order, Pack setting and MarshalAs attributes fix
 * its native byte layout. Fields cannot be reordered or retyped unless the native definitions
 * change to match. The fixed-size arrays must be allocated at the lengths NativeConsts gives
 * before a struct is marshalled.
 */
using System;
using System.Runtime.InteropServices;

namespace RtkHid
{
    public static class NativeConsts
    {
        /// <summary>
        /// Sets the SizeConst of COMPONENT_INFO_REPORT.componentVersionsAndProperty, so changing it
        /// changes that struct's native size.
        /// </summary>
        public const int MAX_COMPONENT_NUM = 7;
        /// <summary>
        /// Sets the SizeConst of HID_DEVICE_CONFIG.Reports, which at 8 bytes per entry makes up 160
        /// bytes of that struct.
        /// </summary>
        public const int MAX_REPORT_NUM = 20;
        /// <summary>
        /// Resolved by the loader on the first call to any import that names it.
        /// </summary>
        public const string DllName = "RTKHIDKit.dll";
    }

    public enum IC_PARTNUMBER
    {
        PARTNUMBER_UNKNOWN = -1,		///< -1
        PARTNUMBER_8762E = 0x0000,		///< 0
        PARTNUMBER_8762G = 0x0001,		///< 1
        PARTNUMBER_8763E_MOUSE = 0x0002,		///< 2
        PARTNUMBER_8763HTV = 0x0003,		///< 3
        /// <summary>
        /// This member and the one after it share a value, as do the 8753B and 8773D pairs.
        /// Enum.ToString on such a value may return either name, so compare numeric values rather
        /// than names.
        /// </summary>
        PARTNUMBER_8763E_PROXY = 0x1000,		///< 4096
        PARTNUMBER_8763EAU = 0x1000,		///< 4096
        PARTNUMBER_8753B_PROXY = 0x1800,		///< 6144
        PARTNUMBER_8753BAU = 0x1800,		///< 6144
        PARTNUMBER_8773C_PROXY = 0x2000,		///< 8192
        PARTNUMBER_8773D_PROXY = 0x3000,		///< 12288
        PARTNUMBER_8773DO = 0x3000,		///< 12288
        /// <summary>
        /// One above the highest part-number value, 0x3000.
        /// </summary>
        PARTNUMBER_NUM = 0x3001		///< 12289	
    }

    public enum TYPE_CFU_USAGE_REPORT : byte
    {
        CFU_UPDATE_VERSION_REQ = 0x00,
        CFU_UPDATE_OFFER_RESP = 0x01,
        CFU_UPDATE_CONTENT_RESP = 0x02,
        CFU_UPDATE_OFFER_REQ = 0x03,
        CFU_UPDATE_CONTENT_REQ = 0x04,
    }

    /// <summary>
    /// With Pack=1 the layout is percentage at offset 0, status at 1 and imgType at 5, making 7
    /// bytes. Default packing would instead move status to offset 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UPDATE_CALLBACK_INFO
    {
        public byte percentage;
        public uint status;
        public short imgType;
    };

    /// Descriptions of update status
    [Flags]
    public enum UPDATE_STATUS : uint
    {
        UPDATE_COMPLETE = 0x00,
        UPDATE_OFFER_REJECT = 0x01,
        UPDATE_COMPLETE_ALL_OFFER_REJECT = 0x02,
        UPDATE_CONTINUE_NOT_ALL_OFFER_REJECT = 0x03,
        UPDATE_FAIL_ALL_OFFER_REJECT = 0x04,
        UPDATE_GET_VERSION_FAIL = 0x05,
        UPDATE_UNKNOWN_COMPONENT_ID = 0x06,
        UPDATE_UI_SELECTED_WRONG_PARTNUM = 0x07,
        UPDATE_ADD_IMAGE_START_ERROR = 0x08,
        UPDATE_ADD_IMAGE_STOP_ERROR = 0x09,
        UPDATE_ATTACH_BIN_ERROR = 0x0A,
        UPDATE_ADD_IMAGE_UP_TO_MAX_NUM = 0x0B,
        UPDATE_QUERY_BIN_USED_INVALID_BANK = 0x0C,
        UPDATE_QUERY_BIN_FAIL = 0x0D,
        UPDATE_QUERY_OFFER_DATA_FAIL = 0x0E,
        UPDATE_WRONG_BIN_NUMBER = 0x0F,
        UPDATE_OFFER_DATA_ERR = 0x10,
        UPDATE_OFFER_TIMEOUT = 0x11,
        UPDATE_OFFER_OTHER_ERR = 0x12,
        UPDATE_PAYLOAD_UI_STOP = 0x13,
        UPDATE_PAYLOAD_OTHER_ERR = 0x14,
        UPDATE_PAYLOAD_SEQ_NUM_ERR = 0x15,
        UPDATE_PAYLOAD_WRITE_ERR = 0x16,
        UPDATE_PAYLOAD_DATA_TIMEOUT = 0x17,
        UPDATE_PAYLOAD_DATA_ERR = 0x18,
        UPDATE_OTHER = 0x19
    }

    /// <summary>
    /// Each bool is marshalled as one byte, giving a 4-byte struct. Without I1, each bool would
    /// marshal as a 4-byte Win32 BOOL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UPDATE_CONFIG
    {
        [MarshalAs(UnmanagedType.I1)] public bool forceIgnoreVersion;
        [MarshalAs(UnmanagedType.I1)] public bool forceReset;
        [MarshalAs(UnmanagedType.I1)] public bool forceIgnorePlatformID;
        [MarshalAs(UnmanagedType.I1)] public bool isRemoteDevice;
    }


    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UpdateStatusCallback(IntPtr hDevice, ref UPDATE_CALLBACK_INFO info);

    public enum HID_P_TYPE
    {
        Hid_Input,
        Hid_Output,
        Hid_Feature
    }

    /// <summary>
    /// Default packing places Usage at offset 0, two bytes of padding, and the int-sized enum at
    /// offset 4, for 8 bytes per entry.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HID_REPORRID_INFO
    {
        public ushort Usage;
        public HID_P_TYPE inOutFeature;
    }

    /// <summary>
    /// Same native layout as DongleUpdateRTK.Dll.HID_DEVICE_CONFIG, which the same library reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HID_DEVICE_CONFIG
    {
        public ushort Vid;
        public ushort Pid;
        public ushort UsagePage;
        public ushort UsageTlc;
        public byte ReportNumber;
        /// <summary>
        /// With default packing, ReportNumber sits at offset 8, the array starts at offset 12 after
        /// padding, and IsCheckReport follows at 172. An array shorter than MAX_REPORT_NUM makes
        /// marshalling throw, so allocate exactly 20 entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = NativeConsts.MAX_REPORT_NUM)]
        public HID_REPORRID_INFO[] Reports;
        [MarshalAs(UnmanagedType.I1)] public bool IsCheckReport;
    }

    /// <summary>
    /// The CFU firmware-version word: variant in bits 0-7, minor in bits 8-23, major in bits 24-31.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMPONENT_VERSION
    {
        /// <summary>
        /// Pack=1 keeps the four bytes contiguous. On little-endian hardware, the word 0x01020304
        /// reads as variant 0x04, minor 0x0203 and major 0x01.
        /// </summary>
        public byte variant;
        public ushort minor;
        public byte major;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct COMPONENT_VERSION_AND_PROPERTY
    {
        /// <summary>
        /// Default sequential layout puts the 4-byte version first, with the property struct
        /// following.
        /// </summary>
        public COMPONENT_VERSION ComponentVersion;
        public DongleUpdateRTK.Dll.COMPONENT_PROPERTY ComponentProperty;
    }

    /// <summary>
    /// Same layout as DongleUpdateRTK.Dll.COMPONENT_INFO_HEADER.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COMPONENT_INFO_HEADER
    {
        /// <summary>
        /// componentCount sits at offset 0 and is followed by one padding byte. reserved0 sits at
        /// offset 2 and bitvector1 at offset 4, for 8 bytes in all.
        /// </summary>
        public byte componentCount;
        public ushort reserved0;
        public uint bitvector1;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct COMPONENT_INFO_REPORT
    {
        public COMPONENT_INFO_HEADER header;
        /// <summary>
        /// Must be allocated with MAX_COMPONENT_NUM elements before the report is passed by ref,
        /// because marshalling copies the array in as well as out.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = NativeConsts.MAX_COMPONENT_NUM)]
        public COMPONENT_VERSION_AND_PROPERTY[] componentVersionsAndProperty;
    }
}
