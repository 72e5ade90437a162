using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// Clicks of the pad's touch control at the pointer: user32's mouse_event on Windows; on X11
    /// (Mono), which has no user32, the display's XTest extension.
    /// </summary>
    public static class MouseHelper
    {
        private const int MOUSEEVENTF_LEFTDOWN = 0x02;
        private const int MOUSEEVENTF_LEFTUP = 0x04;
        private const int MOUSEEVENTF_RIGHTDOWN = 0x08;
        private const int MOUSEEVENTF_RIGHTUP = 0x10;

        [DllImport("user32.dll")]
        private static extern void mouse_event(int dwFlags, int dx, int dy, int dwData, IntPtr dwExtraInfo);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern int XFlush(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, UIntPtr delay);

        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeButtonEvent(IntPtr display, uint button, int isPress, UIntPtr delay);

        /// <summary>
        /// Clicks (times) with the left or right button where the pointer is.
        /// </summary>
        public static void Click(Point position, bool right, int times)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                for (int i = 0; i < times; i++)
                {
                    mouse_event(right ? MOUSEEVENTF_RIGHTDOWN : MOUSEEVENTF_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
                    mouse_event(right ? MOUSEEVENTF_RIGHTUP : MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
                }
                return;
            }
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            if (display == IntPtr.Zero)
            {
                return;
            }
            try
            {
                // The pointer is moved on this connection too, so the clicks land where it was set.
                XTestFakeMotionEvent(display, -1, position.X, position.Y, UIntPtr.Zero);
                for (int i = 0; i < times; i++)
                {
                    XTestFakeButtonEvent(display, right ? 3u : 1u, 1, UIntPtr.Zero);
                    XTestFakeButtonEvent(display, right ? 3u : 1u, 0, UIntPtr.Zero);
                }
                XFlush(display);
            }
            finally
            {
                XCloseDisplay(display);
            }
        }
    }
}
