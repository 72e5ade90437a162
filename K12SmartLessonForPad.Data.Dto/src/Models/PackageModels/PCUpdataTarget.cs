namespace K12SmartLessonForPad.Data.Dto.Models.PackageModels
{
    /// <summary>
    /// What the start-up update check looks at; the value is the PCUpdateInfo Cmd it asks for
    /// (1: ask the platform for a new PC version). KSOfice has no handler.
    /// </summary>
    public enum PCUpdataTarget
    {
        PC = 1,
        KSOfice = 2
    }
}
