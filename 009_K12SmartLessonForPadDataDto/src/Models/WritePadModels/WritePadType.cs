namespace K12SmartLessonForPad.Data.Dto.Models.WritePadModels
{
    /// <summary>
    /// Handwriting pad brands; CacheDataFactory defaults to AlroTix.
    /// </summary>
    public enum WritePadType
    {
        None = 0,
        AlroTix = 1,
        TelmeNia = 2,
    }
}
