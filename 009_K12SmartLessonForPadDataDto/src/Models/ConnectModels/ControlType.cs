namespace K12SmartLessonForPad.Data.Dto.Models.ConnectModels
{
    /// <summary>
    /// The page the main window shows for the connection (QR code, connected, network failure,
    /// class under way); 打开 and 关闭 open and close the attend-class view.
    /// </summary>
    public enum ControlType
    {
        ConnectSetting,
        QRCodeControl,
        ConnectSuccInfoControl,
        NetworkFailControl,
        TeachInClassControl,
        打开,
        关闭
    }
}
