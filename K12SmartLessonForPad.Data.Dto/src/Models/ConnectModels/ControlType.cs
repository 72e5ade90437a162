namespace K12SmartLessonForPad.Data.Dto.Models.ConnectModels
{
    /// <summary>
    /// The page the main window shows for the connection (QR code, connected, network failure,
    /// class under way). LoginPageManager raises 打开 when the teacher logs in and 关闭 when the
    /// teacher is gone: 打开 is the connected page, 关闭 brings the QR code back.
    /// </summary>
    public enum ControlType
    {
        ConnectSetting,
        QRCodeControl,
        ConnectSuccInfoControl,
        NetworkFailControl,
        TeachInClassControl,
        打开 = ConnectSuccInfoControl,
        关闭 = QRCodeControl
    }
}
