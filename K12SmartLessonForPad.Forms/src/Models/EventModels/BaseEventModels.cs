/*
 * Defines the payloads passed through the event bus for question distribution, answer submission,
 * cloud activation, annotation restore, decompression and conversion progress, device connectivity
 * and window visibility. Each class except LoginListVisbleModel implements IEventData and carries
 * plain settable properties. The constructors only copy their arguments, with two exceptions: the
 * activation model reduces an error message to a short status, and the decompression model derives
 * whether its progress is complete.
 */
using System;
using System.Collections.Generic;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using Newtonsoft.Json.Linq;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using static K12SmartLessonForPad.Forms.Models.Constants;

namespace K12SmartLessonForPad.Forms.Models.EventModels
{
  public class DistributeQuestionEventModel : IEventData
  {
    public JObject Question { get; set; }
  }

  public class StudentSubmitAnswer : IEventData
  {
    public StudentHandJsonInfo Answer { get; set; }
  }

  public class MultiScreenStatusChangedEventModel:IEventData
  {
    public bool IsStart { get; set; }
  }

  public class CloudActivateStatusChangedEventModel : IEventData
  {
    public CloudActivateStatusChangedEventModel(string activeCode,string errorMsg)
    {
      this.activeCode = activeCode;
      // Only two markers are recognised. Text containing "已到期" sets msg to exactly that marker and
      // returns, so it wins when both markers appear. Otherwise "已作废" is checked, and any other
      // message leaves msg null.
      if (errorMsg.Contains("已到期"))
      {
        this.msg = "已到期"; 
        return;
      }
      if (errorMsg.Contains("已作废"))
      {
        this.msg = "已作废";
      }
    }

    public string activeCode { get; set; }
    public string msg { get; set; }

  }

  public class AnnotationRestoreEventModel : IEventData
  {
    public AnnotationRestoreEventModel(string fileName,DocumentType type, int page, List<DocumentImageDrawModel> points)
    {
      FileName = fileName;
      Page = page;
      Points = points;
      DocumentType = type;
    }
    public string FileName { get; set; }
    public int Page { get; set; }
    public List<DocumentImageDrawModel> Points { get; set; }
    public DocumentType DocumentType { get; set; }
  }

  public class DecompressProgressEventModel : IEventData
  {
    public DecompressProgressEventModel(int totalCount, int currentCount)
    {
      TotalCount = totalCount;
      CurrentCount = currentCount;
    }
    public int TotalCount { get; set; }
    public int CurrentCount { get; set; }
    /// <summary>
    /// Completion is derived, not stored: 10 of 10 gives true, 9 of 10 gives false, and 0 of 0 also
    /// counts as complete.
    /// </summary>
    public bool NeedClose { get { return this.TotalCount == this.CurrentCount; } }
  }

  public class DeviceOnOfflineStatusChanged : IEventData
  {
    public DeviceOnOfflineStatusChanged(string kid, bool isConnected, string type)
    {
      Kid = kid;
      IsConnection = isConnected;
      Type = type;
    }

    public string Kid { get; set; }

    public bool IsConnection { get; set; }

    public string Type { get; set; }
  }

  public class FrmVisbleStatusChangedEventModel:IEventData
  {
    public FrmVisbleStatusChangedEventModel(bool visble,Form window)
    {
      Visble = visble;
      Window = window;
    }
    public bool Visble { get; set; }

    public Form Window { get; set; }
  }

  /// <summary>
  /// Unlike its neighbours, this class does not implement IEventData and has no constructor, so all
  /// four properties start at null or zero.
  /// </summary>
  public class LoginListVisbleModel
  {
    public string Flag { get; set; }
    public string ClassKey { get; set; }
    public int Type { get; set; }
    public int LoginType { get; set; }
  }


  public class DocumentConvertToImageEventModel : IEventData
  {
    public DocumentConvertToImageEventModel(int index, int totalCount, PageType pageType,string fullName)
    {
      this.Index = index;
      this.TotalCount = totalCount;
      this.PageType = pageType;
      this.FullName = fullName;
    }

    public int TotalCount { get; set; }
    public int Index { get; set; }
    public PageType PageType { get; set; }
    public string FullName { get; set; }
  }
}
