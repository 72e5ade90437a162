/*
 * Formats a color's red, green and blue channels as lowercase #rrggbb, ignoring alpha; R=10,
 * G=255, B=0 gives #0aff00.
 */
using System.Drawing;

namespace K12SmartLessonForPad.Forms.Utility
{
    public class ColorHelper
    {
        public static string GetColorHex(Color color)
        {
            string r = color.R.ToString("x").PadLeft(2, '0');
            string g = color.G.ToString("x").PadLeft(2, '0');
            string b = color.B.ToString("x").PadLeft(2, '0');

            return '#' + r + g + b;
        }
    }
}
