namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Body of the image-question command: cmd 0 shows the question image, 1 to 4 move it.
    /// </summary>
    public class ImageQuestion
    {
        public int cmd { get; set; }
        public int move { get; set; }
        public string name { get; set; }
    }
}
