/*
 * Declares the multi-screen payloads and the integer command codes used between this app, the pads
 * and the aid app. The three code sets reuse the same small integers with different meanings.
 * DistributeSubject is 4 in the sub-command and aid-app sets but 3 in the pad set, so a code only
 * makes sense together with the set it belongs to.
 */
using K12SmartLessonForPad.EventBus;
using System;

namespace K12SmartLessonForPad.Forms.Models.MultiScreen
{
  /// <summary>
  /// This class and MultiScreenShotControlEventModel do not implement IEventData, unlike the other
  /// payloads here.
  /// </summary>
  public class MultiScreenSyncTimerEventModel
  {
    public int minute { get; set; }
    public int second { get; set; }

    public string status { get; set; }
  }
  public class MultiScreenAidAppLoginEventModel : IEventData
  {
  }

  public class MultiScreenDistributeSubjectModel : IEventData
  {
    public string FileName { get; set; }
  }

  public class MultiScreenDistributeSubjectToPadModel : IEventData
  {
    public string Url { get; set; }
  }

  public class MultiScreenGroupBroadcastEventModel: IEventData
  {
    public bool IsStart { get; set; }
  }

  public class MultiScreenModeStudentPadSelectEventModel : IEventData
  {
    public int GroupMode { get; set; }
  }

  public class MultiScreenRequestStudentScreenOnlineEventModel : IEventData
  {
  }

  public class MultiScreenShotControlEventModel
  {
    public bool IsStart { get; set; }
  }

  public class MultiScreenControlModel : IEventData
  {    
    public int Type { get; set; }
    public int GroupMode { get; set; }
  }

  public class MultiScreenSubCommandName
  {
    /// <summary>
    /// HeartBeat uses 0, which neither of the other two sets defines.
    /// </summary>
    public const int HeartBeat = 0;
    public const int ScreenShotControl = 1;
    public const int ScreenShot = 2;
    public const int ScreenFrame = 3;
    public const int DistributeSubject = 4;
    public const int GroupBroadcast = 5;
    public const int ScreenAppClosed = 6;
    public const int SyncTime = 7;
  }

  public class MultiScreenToPadSubCommandName
  {
    /// <summary>
    /// The pad set starts at 1, and only ScreenAppClosed at 6 keeps the same number and meaning as
    /// in the other two sets.
    /// </summary>
    public const int DisplayControl = 1;
    public const int ScreenLoginout = 2;
    public const int DistributeSubject = 3;
    public const int RequestStudentScreenOnline = 4;
    //分屏广播指定学生设备学生模式状态
    public const int ResponseMultiScreenStudentMode = 5;
    public const int ScreenAppClosed = 6;
    /// <summary>
    /// 是否安装过软件
    /// </summary>
    public const int GroupScreenDeviceIsInstall = 7;
  }

  public class MultiScreenAidAppCommandName
  {
    /// <summary>
    /// These values line up with MultiScreenSubCommandName from 4 to 7: subject distribution, group
    /// broadcast, app close and time sync share the same numbers.
    /// </summary>
    public const int ScreenLogin = 1;
    public const int RecevieScreenShot = 2;
    public const int MultiScreenFrameControl = 3;
    public const int DistributeSubject = 4;
    public const int GroupBroadcast = 5;
    public const int AppClose = 6;
    public const int SyncTime = 7;
  }

  public class MultiScreenFrameControlModel
  {
    public MultiScreenFrameControlModel(string id, bool isStart, int port)
    {
      Id = id;
      IsStart = isStart;
      Port = port;
    }
    public string Id { get; set; }
    public bool IsStart { get; set; }
    public int Port { get; set; }
  }
}
