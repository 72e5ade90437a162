namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// One pen stroke on an image or the board.
    /// </summary>
    public class ImageDraw
    {
        public int cmd { get; set; }
        public int flag { get; set; }
        public int id { get; set; }
        public int width { get; set; }
        public string Color { get; set; }
        public SPoint[] points { get; set; }
    }
}
