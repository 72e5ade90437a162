namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Command keys the handlers answer under; each is the Name of the command that runs the
    /// handler (Exception, with no command of its own, is the key of the login failure reply).
    /// </summary>
    public static class MsgTypes
    {
        public const string LoginCommand = "01";
        public const string LockPadScreenCommand = "05";
        public const string ImageOpenCommand = "15";
        public const string ImageSudokuCommand = "16";
        public const string ImageDrawCommand = "17";
        public const string ImageZoomCommand = "18";
        public const string ImageQuestionCommand = "19";
        public const string HandAnswerCommand = "41";
        public const string AnswerAccuracyInfo = "45";
        public const string FlashDiskCommand = "53";
        public const string ExhibntionLivingWatchMessage = "54";
        public const string FlashDiskShareCommand = "59";
        public const string Exception = "90";
        public const string MultiStudentScreen = "ab";
    }
}
