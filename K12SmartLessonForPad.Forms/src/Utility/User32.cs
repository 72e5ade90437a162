/*
 * Declares user32.dll imports for finding a window, reparenting it and positioning it, plus flag
 * constants.
 */
using System;
using System.Runtime.InteropServices;

namespace K12SmartLessonForPad.Forms.Utility
{
    class User32
    {
        public const int SE_SHUTDOWN_PRIVILEGE = 19;
        /// <summary>
        /// The SWP_ values are bit flags that are OR-ed into SetWindowPos's uFlags; NOSIZE | NOMOVE
        /// keeps both size and position.
        /// </summary>
        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;
        public const uint SWP_NOACTIVATE = 0x0010;
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
    }
}
