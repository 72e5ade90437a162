namespace K12SmartLessonForPad.Data.Dto.Models.NativeWebView
{
    /// <summary>
    /// cmd of an ImageOperate message (0 open/close, 1 zoom, 2 draw, 3 question).
    /// </summary>
    public static class CoursewareOperateCommand
    {
        /// <summary>
        /// Open or close a picture; ImageOpenModel.cmd tells which.
        /// </summary>
        public const int Close = 0;
    }
}
