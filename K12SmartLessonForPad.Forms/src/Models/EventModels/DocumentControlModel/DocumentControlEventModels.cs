/*
 * Carries drawing and document-view commands on the event bus: clearing, redoing, pen state and
 * colour, image export and requests for the stored strokes of a page. Most models tag themselves
 * with a PageType, so a handler can tell a teacher-side page from a student-side one.
 * DrawStatusReportEventModel and DocumentImageExportEventModel carry names instead.
 */
using System.Collections.Generic;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using System.Drawing;
using static K12SmartLessonForPad.Forms.Expand.ColorExpand;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;

namespace K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel
{
  public class DocumentDrawClearEventModel : IEventData
  {
    public DocumentDrawClearEventModel(PageType flag)
    {
      this.Flag = flag;
    }
    public PageType Flag { get; set; }
  }

  public class DocumentDrawRedoEventModel : IEventData
  {
    public DocumentDrawRedoEventModel(PageType flag)
    {
      this.Flag = flag;
    }
    public PageType Flag { get; set; }
  }

  public class DocumentImageExportEventModel : IEventData
  {
    public DocumentImageExportEventModel(string displayName, string fileName)
    {
      this.displayName = displayName;
      this.fileName = fileName;
    }
    public string displayName { get; set; }

    public string fileName { get; set; }
  }

  public class DrawPenStatusChangedEventModel : IEventData
  {
    public DrawPenStatusChangedEventModel(bool isDrawing, PageType flag)
    {
      this.IsDrawing = isDrawing;
      this.Flag = flag;
    }
    public bool IsDrawing { get; set; }
    public PageType Flag { get; set; }
  }

  /// <summary>
  /// Has no constructor; name and hasDraw are set through their properties and default to null and
  /// false.
  /// </summary>
  public class DrawStatusReportEventModel : IEventData
  {
    public string name { get; set; }
    public bool hasDraw { get; set; }
  }

  public class ImageDrawStatusChangedEventModel : IEventData
  {
    public ImageDrawStatusChangedEventModel(bool isOpen, int flag)
    {
      this.IsOpen = isOpen;
      // The integer flag maps onto PageType: 0 becomes Teacher, and every other value, such as 1
      // or -1, becomes Student.
      this.Flag = flag == 0 ? PageType.Teacher : PageType.Student;
    }
    public bool IsOpen { get; set; }

    public PageType Flag { get; set; }
  }

  public class ImagePenColorChangedEventModel : IEventData
  {
    public ImagePenColorChangedEventModel(Color penColor, PageType flag)
    {
      this.PenColor = penColor;
      this.Flag = flag;
    }
    public Color PenColor { get; set; }
    public PageType Flag { get; set; }
  }

  public class RequestDrawPointEventModel : IEventData
  {
    public RequestDrawPointEventModel(string documentName, int page)
    {
      this.name = documentName;
      this.page = page;
      // points starts as an empty list, so the strokes for name and page can be added to it
      // without a null check.
      this.points = new List<DocumentImageDrawModel>();
    }
    public string name { get; set; }
    public int page { get; set; }
    public List<DocumentImageDrawModel> points { get; set; }
  }
}
