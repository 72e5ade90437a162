using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using K12SmartLessonForPad.Data.Dto.Models.NativeWebView;

namespace K12SmartLessonForPad.Forms.Instantaneous.BaseControls
{
    /// <summary>
    /// ImageOperate.cmd: which model the picture command carries. The picture view
    /// (ImageOperateManager) takes 0 to 3; DrawBoardOperate is the documents' white board.
    /// </summary>
    public enum ImageOperateCmd
    {
        ImageDrawOperate = ImageOperate.OperateCmd.Draw,
        DrawBoardOperate = 4
    }

    /// <summary>
    /// DrawBoard.cmd: open (0) or close (1) the white board over a document page.
    /// </summary>
    public enum DrawBoardCmd
    {
        Open = 0,
        Close = 1
    }

    /// <summary>
    /// ImageDisplay.flag Open shows the board (0 hides it); ImageDraw.cmd Clear wipes every line.
    /// </summary>
    public enum ImageDrawCmd
    {
        Open = 1,
        Clear = (int)PadDrawType.ClearAll
    }

    /// <summary>
    /// FlashControlInfo.Flag of a Flash message.
    /// </summary>
    public enum FlashCommand
    {
        CLOSE = FlashActionCommand.Close
    }

    /// <summary>
    /// The Office setting values (CustomerSettingManager.GetOfficeUsageType) that show the
    /// presentation in the embedded Office viewer (FrmPowerPoint): 3 is the setting's third
    /// choice; PPS, the viewer that snapshots its pages, has no choice in the setting.
    /// </summary>
    public enum PowerPointSoftTypeConstant
    {
        PPT = 3,
        PPS = 5
    }

    /// <summary>
    /// PowerPointViewerEventModel.cmd: Resume makes the viewer export its pages (FrmPowerPoint).
    /// </summary>
    public static class PowerPointViewerPageOperate
    {
        public const int Resume = 1;
    }
}
