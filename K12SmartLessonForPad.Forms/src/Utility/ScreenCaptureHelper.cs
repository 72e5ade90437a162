/*
 * Captures the primary screen into a Bitmap. The main path uses GDI: BitBlt copies the desktop
 * window's DC into a compatible memory bitmap, which is then wrapped as a managed Bitmap before
 * the native handles are restored and freed. If the native library or entry point is missing, the
 * framework's CopyFromScreen does the copy instead. Any other exception returns null, so callers
 * must check the result.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Utility
{
    public  class ScreenCaptureHelper
    {
        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource, int xSrc, int ySrc, CopyPixelOperation rop);
        [DllImport("user32.dll")]
        private static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDc);
        [DllImport("gdi32.dll")]
        private static extern IntPtr DeleteDC(IntPtr hDc);
        [DllImport("gdi32.dll")]
        private static extern IntPtr DeleteObject(IntPtr hDc);
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);
        [DllImport("User32.dll")]
        public static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr ptr);
        /// <summary>
        /// Adding CaptureBlt to SourceCopy makes BitBlt include layered windows in the copy.
        /// </summary>
        const CopyPixelOperation SourceCopy = CopyPixelOperation.SourceCopy | CopyPixelOperation.CaptureBlt;

        public static Bitmap Capture()
        {
            try
            {
                Rectangle rect = Screen.PrimaryScreen.Bounds;
                Size sz = rect.Size;
                IntPtr hscrdc = ScreenCaptureHelper.GetDesktopWindow();
                IntPtr winDC = ScreenCaptureHelper.GetWindowDC(hscrdc);
                IntPtr hmemdc = ScreenCaptureHelper.CreateCompatibleDC(winDC);
                // The bitmap is sized to Screen.PrimaryScreen.Bounds, and BitBlt copies from the
                // DC origin (0, 0), so only that area is captured.
                IntPtr hbitmap = ScreenCaptureHelper.CreateCompatibleBitmap(winDC, sz.Width, sz.Height);
                // The previously selected bitmap is kept so it can be selected back before the
                // memory DC is deleted, as GDI requires.
                IntPtr holdbmp = ScreenCaptureHelper.SelectObject(hmemdc, hbitmap);
                BitBlt(hmemdc, 0, 0, sz.Width, sz.Height, winDC, 0, 0, SourceCopy);
                // FromHbitmap makes a managed copy of the pixels, which is why hbitmap can be
                // deleted right after.
                Bitmap tmpBmp = Bitmap.FromHbitmap(hbitmap);
                ScreenCaptureHelper.SelectObject(hmemdc, holdbmp);
                ScreenCaptureHelper.DeleteObject(hbitmap);
                ScreenCaptureHelper.DeleteDC(hmemdc);
                // ReleaseDC pairs with the earlier GetWindowDC and must use the same window
                // handle.
                ScreenCaptureHelper.ReleaseDC(hscrdc, winDC);
                return tmpBmp;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // Without Windows' user32 (Mono) the framework copies the screen.
                Rectangle rect = Screen.PrimaryScreen.Bounds;
                Bitmap bitmap = new Bitmap(rect.Width, rect.Height);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(rect.Location, Point.Empty, rect.Size);
                }
                return bitmap;
            }
            catch (Exception)
            {
                // Any other failure returns null instead of throwing.
                return null;
            }
        }
    }
}
