namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Opens or closes the drawing board over a page of an opened document.
    /// </summary>
    public class DrawBoard
    {
        public int cmd { get; set; }
        public string filePath { get; set; }
        public int page { get; set; }
        public string documentName { get; set; }
    }
}
