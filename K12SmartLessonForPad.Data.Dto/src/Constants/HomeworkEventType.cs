namespace K12SmartLessonForPad.Data.Dto.Constants
{
    /// <summary>
    /// cmd of the "16" picture grid (ImageSudoku).
    /// </summary>
    public enum HomeworkEventType
    {
        Show = 0,
        Close = 1
    }
}
