/*
 * Holds the payloads for answer correcting: a success-and-message reply, a correcting type change,
 * a student's question and answer to correct, and a completion notice.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Models.EventModels.CorrectingQuestion
{
  public class CorrectingResponseModel
  {
    public bool isSuccess { get; set; }

    public string msg { get; set; }
  }

  public class CorrectingTypeChangedEventModel : IEventData
  {
    public int flag { get; set; }
    public string id { get; set; }
  }

  public class StudentCorrectiingModel : IEventData
  {
    public StudentCorrectiingModel()
    {
      // address starts as an empty list, so callers can add to it without a null check.
      address = new List<string>();
    }

    public JObject question { get; set; }
    public StudentHandJsonInfo answer { get; set; }
    public string kid { get; set; }
    public string name { get; set; }
    public List<string> address { get; set; }
  }

  public class StudentSorrectingCompletedModel: IEventData
  {
    public string kid { get; set; }
    //需要关闭配屏的设备id
    public string oKid { get; set; }
  }
}
