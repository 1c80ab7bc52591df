/*
 * Declares the cdecl entry points into RTKHIDKit.dll. RTKCFUOpenEndPoint writes a device handle
 * through its out parameter, and the per-device calls take that IntPtr. The configuration calls
 * take structs from this namespace, marshalled by value. Most imports return an int code, or
 * UPDATE_STATUS for RTKCFUStartUpdate, for the caller to check.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RtkHid
{
    public static class NativeMethods
    {
        /// <summary>
        /// Shared by every import so they all use the same convention. On 32-bit x86, a mismatch
        /// with the native exports leaves the stack unbalanced; on x64 the setting is ignored.
        /// </summary>
        private const CallingConvention CallConv = CallingConvention.Cdecl;

        #region General API     
        [DllImport(NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallConv)]
        public static extern void RTKCFUInit(IC_PARTNUMBER partNum);
        
        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern void RTKCFUDeInit();

        /// <summary>
        /// [In] copies the struct into native memory for the duration of the call only, so nothing
        /// the native side changes is copied back.
        /// </summary>
        [DllImport(NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallConv)]
        public static extern void RTKCFUSetDeviceConfig([In] HID_DEVICE_CONFIG config);

        /// <summary>
        /// devicePath is passed as a null-terminated UTF-16 string. The IntPtr written to hDevice
        /// is the value that the later per-device imports in this class expect.
        /// </summary>
        [DllImport(NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallConv)]
        public static extern int RTKCFUOpenEndPoint([MarshalAs(UnmanagedType.LPWStr)]string devicePath, out IntPtr hDevice);

        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKCFUCloseEndPoint(IntPtr hDevice);

        /// <summary>
        /// Passed by ref, so the report is marshalled in and back out again. Its
        /// componentVersionsAndProperty array must already hold MAX_COMPONENT_NUM elements before
        /// the call.
        /// </summary>
        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKCFUGetDeivceDescription(IntPtr hDevice, ref COMPONENT_INFO_REPORT componentInfo);   

        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern void RTKCFUSetUpdateConfig([In]UPDATE_CONFIG config);

        /// <summary>
        /// The native side fills the 4-byte COMPONENT_VERSION in place, and the int result is
        /// returned separately.
        /// </summary>
        [DllImport(NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallConv)]
        public static extern int RTKCFUGetImageVersion([MarshalAs(UnmanagedType.LPWStr)] string offerBin, out COMPONENT_VERSION version);

        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKCFUAddImageStart();

        [DllImport(NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallConv)]
        public static extern int RTKCFUAddImage([MarshalAs(UnmanagedType.LPWStr)] string offerBin, [MarshalAs(UnmanagedType.LPWStr)] string payloadBin);
        
        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKCFUAddImageStop();

        /// <summary>
        /// The marshaller builds a native thunk for the delegate but does not keep the delegate
        /// alive after this call returns. The caller must hold a reference to it for as long as it
        /// stays registered, or the garbage collector can free it while native code still calls it.
        /// </summary>
        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKCFURegisterUpdateStatusCallback(IntPtr hDevice, UpdateStatusCallback callback);

        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKCFUUnRegisterUpdateStatusCallback(IntPtr hDevice);
       
        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKCFUSetTransDelay(IntPtr hDevice, int delay);

        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKCFUSetTransTimeout(IntPtr hDevice, int timeout);

        /// <summary>
        /// The native 32-bit return value is read straight into the uint-backed enum. A number with
        /// no named member still arrives as its raw value.
        /// </summary>
        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern UPDATE_STATUS RTKCFUStartUpdate(IntPtr hDevice);
        
        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKCFUStopUpdate(IntPtr hDevice);
        #endregion

        #region HID API       
        [DllImport(NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallConv)]
        public static extern void RTKHIDSetDeviceConstraint([In]HID_DEVICE_CONFIG config);

        [DllImport(NativeConsts.DllName, CallingConvention = CallConv)]
        public static extern int RTKHIDGetDeviceEPPathListSize();

        /// <summary>
        /// The StringBuilder's capacity is the buffer the native side writes into. characterNum
        /// must not exceed that capacity, and the text is read back as UTF-16.
        /// </summary>
        [DllImport(NativeConsts.DllName, CharSet = CharSet.Unicode, CallingConvention = CallConv)]
        public static extern int RTKHIDGetDeviceEPPathList([Out]StringBuilder pathList, int characterNum);
        #endregion
    }
}
