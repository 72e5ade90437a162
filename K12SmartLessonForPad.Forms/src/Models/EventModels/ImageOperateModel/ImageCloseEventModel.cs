/*
 * Defines an empty event payload; publishing it carries no data beyond its type.
 */
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models.EventModels.ImageOperateModel
{
  public class ImageCloseEventModel : IEventData
  {
  }
}
