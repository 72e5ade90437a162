namespace K12SmartLesson.Common.Enums
{
    /// <summary>
    /// Groups of files that FlashDiskHelper.DocumentGroup tells apart.
    /// </summary>
    public enum FileType
    {
        Other,
        Audio
    }
}
