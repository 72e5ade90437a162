using System.Drawing;

namespace K12SmartLessonForPad.Forms.Properties
{
    /// <summary>
    /// The program's pictures. The original images are not part of the sources, so each one is a
    /// blank, transparent placeholder of icon size.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank()
        {
            return new Bitmap(24, 24);
        }

        internal static Bitmap arrow_down => Blank();
        internal static Bitmap banji => Blank();
        internal static Bitmap bianji => Blank();
        internal static Bitmap classroomicon => Blank();
        internal static Bitmap close => Blank();
        internal static Bitmap colorbg => Blank();
        internal static Bitmap correcting => Blank();
        internal static Bitmap datiqi => Blank();
        internal static Bitmap dengluchahua => Blank();
        internal static Bitmap dengluchahua1 => Blank();
        internal static Bitmap fail => Blank();
        internal static Bitmap gengduo => Blank();
        internal static Bitmap ic_close_1x => Blank();
        internal static Bitmap ic_minimize_1x => Blank();
        internal static Bitmap icon_mp3_playing => Blank();
        internal static Bitmap leftArrowEnable => Blank();
        internal static Bitmap notify1 => Blank();
        internal static Bitmap notify2 => Blank();
        internal static Bitmap picempty => Blank();
        internal static Bitmap queding => Blank();
        internal static Bitmap Record => Blank();
        internal static Bitmap rightArrowEnable => Blank();
        internal static Bitmap shouxieban => Blank();
        internal static Bitmap slidebg => Blank();
        internal static Bitmap slideclear => Blank();
        internal static Bitmap slideClose => Blank();
        internal static Bitmap slidepen => Blank();
        internal static Bitmap slidepenactive => Blank();
        internal static Bitmap slideredo => Blank();
        internal static Bitmap slidesplit => Blank();
        internal static Bitmap success => Blank();
        internal static Bitmap wenan => Blank();
        internal static Bitmap wenan2 => Blank();
        internal static Bitmap wifi => Blank();
        internal static Bitmap youxian => Blank();
    }
}
