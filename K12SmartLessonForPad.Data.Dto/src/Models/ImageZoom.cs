namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Body of the image-zoom command (zoom, move, rotate, reset, part of the image).
    /// </summary>
    public class ImageZoom
    {
        public int cmd { get; set; }
        public float multiple { get; set; }
        public int rotate { get; set; }
        public float x { get; set; }
        public float y { get; set; }
        public float ulX { get; set; }
        public float ulY { get; set; }
        public float lrX { get; set; }
        public float lrY { get; set; }
    }
}
