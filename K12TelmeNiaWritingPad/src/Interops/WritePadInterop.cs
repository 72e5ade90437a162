/*
 * Declares P/Invoke entry points into the native library named by DllName, plus delegate types for
 * the callbacks it invokes. Callers register handlers through the SetCallBack* functions, which
 * give native code a function pointer to each delegate. They then drive the device with the
 * int-returning command functions. No order between these calls is enforced here.
 */
using System.Runtime.InteropServices;

namespace K12TelmeNiaWritingPad.Interops
{
    public class WritePadInterop
    {
        /// <summary>
        /// Every DllImport below resolves against this one name, so moving or renaming the library
        /// means changing only this constant.
        /// </summary>
        private const string DllName = "USBAPController.dll";
        
        /// <summary>
        /// The StdCall convention must match the one native code uses when it invokes the callback;
        /// on 32-bit processes a mismatch unbalances the stack.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallBackForBTA4State(string macAddr, int macState, int deviceRSSI);
        /// <summary>
        /// The delegate is marshaled as a raw function pointer, and the marshaler does not keep it
        /// alive afterwards, so the caller must hold a reference for as long as native code may
        /// call back.
        /// </summary>
        [DllImport(DllName)]
        public static extern void SetCallBackForBTA4State([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallBackForBTA4State stProgressCallBackForBTA4State);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForPenData(string macAddr, int x, int y, int preasure);
        [DllImport(DllName)]
        public static extern void SetCallBackForPenData([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForPenData stProgressCallbackForPenData);

        [DllImport(DllName)]
        public static extern int connectDevice();
        [DllImport(DllName)]
        public static extern int disconnectDevice();
        [DllImport(DllName)]
        public static extern int startRouting();
        [DllImport(DllName)]
        public static extern int stopRouting();
        [DllImport(DllName)]
        public static extern int addAuthorizedMacAddr(ref byte macAddr);
        [DllImport(DllName)]
        public static extern int deleteAuthorizedMacAddr(ref byte macAddr);
        [DllImport(DllName)]
        public static extern int turnonMultiChoiceV3(ref byte macAddr, ref int iScreamNum, ref int iMode, ref int iValue);
        [DllImport(DllName)]
        public static extern int setMonitorNumV2(ref byte macAddr, ref int value);
        [DllImport(DllName)]
        public static extern int turnoffMultiChoiceV3(ref byte macAddr);
        [DllImport(DllName)]
        public static extern int getOnlineDeviceState();
        [DllImport(DllName)]
        public static extern int getA4DeviceInfo(ref byte macAddr);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForButtonV3(string macAddr, int buttonValue, int iScreenValue, int iMode);
        [DllImport(DllName)]
        public static extern void SetCallBackForButtonV3([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForButtonV3 stProgressCallbackForButton);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForOnlineDeviceState(string macAddr, int state, int rssi);
        [DllImport(DllName)]
        public static extern void SetCallBackForOnlineDeviceState([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForOnlineDeviceState stProgressCallbackForOnlineDeviceState);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForDataRange(string macAddr, int length, int width, int pressureRange);
        [DllImport(DllName)]
        public static extern void SetCallBackForDataRange([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForDataRange stProgressCallbackForDataRange);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForBreakConnected();
        [DllImport(DllName)]
        public static extern void SetCallBackForBreakConnected([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForBreakConnected stProgressCallbackForBreakConnected);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallbackForAPDetection(string detailInfo, int code);
        [DllImport(DllName)]
        public static extern void SetCallBackForAPDetection([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallbackForAPDetection stProgressCallbackFor);
    }
}
