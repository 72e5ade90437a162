namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Body of the image-open command: cmd 0 opens, 1 closes, 2 turns to page; types 0 is a file the pad
    /// uploaded.
    /// </summary>
    public class ImageOpen
    {
        public int cmd { get; set; }
        public int types { get; set; }
        public string name { get; set; }
        public string fileName { get; set; }
        public int page { get; set; }
        public string studentName { get; set; }
        public string boardID { get; set; }
    }
}
