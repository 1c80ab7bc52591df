/*
 * Declares Cdecl P/Invoke entry points in bdLib.dll to read the firmware version, update firmware
 * from offer and payload strings for two banks, count connected devices and register a progress
 * callback.
 */
using System;
using System.Runtime.InteropServices;


internal class DongleInterop
{
    /// <summary>
    /// Access to the native functions exported by bdLib.dll.
    /// </summary>
    public static class BdLib
    {

        /// <summary>
        /// The pointer made from a delegate passed to SetCallback is valid only while that delegate
        /// object is alive, so the caller must keep a reference for as long as native code may call
        /// it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ProgressCallback(int percentage, int status);

        [DllImport("bdLib.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "getFirmwareVersion")]
        public static extern IntPtr GetFirmwareVersion();

        [DllImport("bdLib.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "updateFirmware", CharSet = CharSet.Unicode)]
        public static extern bool UpdateFirmware([MarshalAs(UnmanagedType.LPWStr), In] string offerBank0, [MarshalAs(UnmanagedType.LPWStr), In] string payloadBank0, [MarshalAs(UnmanagedType.LPWStr), In] string offerBank1, [MarshalAs(UnmanagedType.LPWStr), In] string payloadBank1);

        [DllImport("bdLib.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetNumberConnectedDevices")]
        public static extern int GetNumberConnectedDevices();

        [DllImport("bdLib.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "setCallback")]
        public static extern void SetCallback([MarshalAs(UnmanagedType.FunctionPtr), In] ProgressCallback callback);

        [DllImport("bdLib.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "testCallback")]
        public static extern void TestCallback();

    }
}
