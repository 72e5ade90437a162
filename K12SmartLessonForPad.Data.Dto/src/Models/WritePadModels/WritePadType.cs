namespace K12SmartLessonForPad.Data.Dto.Models.WritePadModels
{
    /// <summary>
    /// Handwriting pad brands; CacheDataFactory defaults to AlroTix. The number is the
    /// "WritePadType" app setting; the other names are the same brands as callers spell them.
    /// </summary>
    public enum WritePadType
    {
        None = 0,
        AlroTix = 1,
        TelmeNia = 2,
        AlrotixPad = AlroTix,
        TelmeNiaPad = TelmeNia,
        移动 = AlroTix,
        联天 = TelmeNia,
    }
}
