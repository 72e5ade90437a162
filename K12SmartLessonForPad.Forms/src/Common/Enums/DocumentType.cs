namespace K12SmartLesson.Common.Enums
{
    /// <summary>
    /// Kinds of document that DocumentHelper.DocumentCheck tells apart. PPT and PPTX are other
    /// names of PowerPoint: callers test a PowerPoint file under any of the three.
    /// </summary>
    public enum DocumentType
    {
        Other,
        PowerPoint,
        Word,
        Excel,
        Pdf,
        Swf,
        Mp3,
        PPT = PowerPoint,
        PPTX = PowerPoint
    }
}
