namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Shows (flag Open) or hides the white board.
    /// </summary>
    public class ImageDisplay
    {
        public int flag { get; set; }
    }
}
