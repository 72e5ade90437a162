/*
 * Exception type for HID failures. GenerateWithWinError appends Marshal.GetLastWin32Error as eight
 * hex digits, so it is meaningful only right after the failing native call.
 */
using System;
using System.Runtime.InteropServices;

namespace K12AnswerAdapter.Hid
{
	public class HIDDeviceException : ApplicationException
	{
		public HIDDeviceException(string strMessage) : base(strMessage) { }

		public static HIDDeviceException GenerateWithWinError(string strMessage)
		{
			return new HIDDeviceException(string.Format("Msg:{0} WinEr:{1:X8}", strMessage, Marshal.GetLastWin32Error()));
		}

		public static HIDDeviceException GenerateError(string strMessage)
		{
			return new HIDDeviceException(string.Format("Msg:{0}", strMessage));
		}
	}
}
