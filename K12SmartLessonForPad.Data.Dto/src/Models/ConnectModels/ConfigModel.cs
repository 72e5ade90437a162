namespace K12SmartLessonForPad.Data.Dto.Models.ConnectModels
{
    /// <summary>
    /// PC settings sent to the teacher pad when it logs in.
    /// </summary>
    public class ConfigModel
    {
        public bool DocumentToolPanelDisplayStatus { get; set; }
    }
}
