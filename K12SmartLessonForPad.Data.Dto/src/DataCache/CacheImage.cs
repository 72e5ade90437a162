/*
 * Static width and height pairs named L, Z and Form, shared across the process; each starts at
 * zero.
 */
namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    public class CacheImage
    {
        public static int LImageWidth { get; set; }
        public static int LImageHeight { get; set; }
        public static int ZImageWidth { get; set; }
        public static int ZImageHeight { get; set; }
        public static int FormWidth { get; set; }
        public static int FormHeight { get; set; }
    }
}
