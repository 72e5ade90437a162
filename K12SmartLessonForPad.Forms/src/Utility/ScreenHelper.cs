using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 屏幕帮助类
    /// </summary>
    public static class ScreenHelper
    {
        private const int DESKTOPVERTRES = 117;
        private const int DESKTOPHORZRES = 118;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// The primary screen's size in real pixels, which Screen.PrimaryScreen.Bounds gives scaled
        /// down when Windows enlarges text (1920x1080 at 125% reads 1536x864 there). Where there is
        /// no gdi32 (Mono on X) the screen bounds are already in pixels and are used.
        /// </summary>
        public static Size DESKTOP
        {
            get
            {
                try
                {
                    IntPtr hdc = GetDC(IntPtr.Zero);
                    try
                    {
                        return new Size(GetDeviceCaps(hdc, DESKTOPHORZRES), GetDeviceCaps(hdc, DESKTOPVERTRES));
                    }
                    finally
                    {
                        ReleaseDC(IntPtr.Zero, hdc);
                    }
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                    return Screen.PrimaryScreen.Bounds.Size;
                }
            }
        }
    }
}
