namespace K12SmartLessonForPad.Data.Dto.Models.NativeWebView
{
    /// <summary>
    /// Flag of a Flash (SWF) control message, the SWFType numbers.
    /// </summary>
    public static class FlashActionCommand
    {
        public const int Open = (int)SWFType.Open;
        public const int Close = (int)SWFType.Close;
    }
}
