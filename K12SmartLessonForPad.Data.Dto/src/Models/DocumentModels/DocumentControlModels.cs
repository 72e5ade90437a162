namespace K12SmartLessonForPad.Data.Dto.Models.DocumentModels
{
    /// <summary>
    /// data of "26" cmd 1: show or hide the document tool panel.
    /// </summary>
    public class ToolPanelControlModel
    {
        public bool Flag { get; set; }
    }

    /// <summary>
    /// data of "26" cmd 2: picture drawing switched on or off; flag 0 is the picture view, other
    /// values the picture detail view.
    /// </summary>
    public class ImageDrawStatus
    {
        public bool isOpen { get; set; }
        public int flag { get; set; }
    }

    /// <summary>
    /// data of "26" cmd 3: the teacher asks for the strokes of a document page.
    /// </summary>
    public class RequestDrawPointModel
    {
        public string name { get; set; }
        public int page { get; set; }
    }

    /// <summary>
    /// data of "26" cmd 4: export a document's pages as pictures.
    /// </summary>
    public class DocumentImageExportModel
    {
        public string displayName { get; set; }
        public string fileName { get; set; }
    }

    /// <summary>
    /// cmd of "26" messages sent to the teacher.
    /// </summary>
    public enum DocumentFlagEnum
    {
        /// <summary>
        /// Strokes of a page, as in the reply to cmd 3.
        /// </summary>
        DrawPoints = 3
    }
}
