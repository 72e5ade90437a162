/*
 * Defines page navigation and tool events for the slide views. The next, previous and jump page
 * models share a pattern. A constructor without a page leaves Page at 0 and PageHandled false,
 * while the constructor with a page, or a later SetPage call, sets both. A handler can therefore
 * read PageHandled to tell whether Page has been filled in.
 */
using K12SmartLessonForPad.EventBus;
using static K12SmartLessonForPad.Forms.Constants;

namespace K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel
{
  public class ToolClosedEventModel : BasePageEventModel,IEventData
  {
    public ToolClosedEventModel(PageType pageType) : base(pageType)
    {
    }
  }

  public class ToolDisplayControlEventModel : IEventData
  {
    public ToolDisplayControlEventModel(bool flag)
    {
      Flag = flag;
    }
    public bool Flag { get; set; }
  }

  /// <summary>
  /// Has no members; the type alone signals the event.
  /// </summary>
  public class ExitEventModel : IEventData
  {
    
  }

  public class NextPageEventModel : BasePageEventModel, IEventData
  {
    public NextPageEventModel(string documentName, PageType pageType) : base(pageType)
    {
      this.DocumentName = documentName;
    }
    public NextPageEventModel(string documentName, int page, PageType pageType) : base(pageType)
    {
      this.Page = page;
      this.DocumentName = documentName;
      this.PageHandled = true;
    }
    public int Page { get; set; }
    /// <summary>
    /// The setter is private, so PageHandled only becomes true through the page constructor or
    /// SetPage.
    /// </summary>
    public bool PageHandled { get; private set; }
    public string DocumentName { get; private set; }

    public void SetPage(int page)
    {
      this.Page = page;
      this.PageHandled = true;
    }
  }

  public class PageEventModel : BasePageEventModel, IEventData
  {
    public PageEventModel(string documentName, PageType pageType) : base(pageType)
    {
      this.DocumentName = documentName;
    }

    public PageEventModel(string documentName, int page, PageType pageType) : base(pageType)
    {
      this.Page = page;
      this.DocumentName = documentName;
      this.PageHandled = true;
    }
    public int Page { get; set; }
    /// <summary>
    /// Unlike in the next and previous models, PageHandled here has a public setter, so it can be
    /// cleared or set without changing Page.
    /// </summary>
    public bool PageHandled { get; set; }
    public string DocumentName { get; private set; }

    public void SetPage(int page)
    {
      this.Page = page;
      this.PageHandled = true;
    }
  }

  public class PreviousPageEventModel : BasePageEventModel, IEventData
  {
    public PreviousPageEventModel(string documentName, PageType pageType) : base(pageType)
    {
      this.DocumentName = documentName;
    }

    public PreviousPageEventModel(string documentName, int page, PageType pageType) : base(pageType)
    {
      this.Page = page;
      this.DocumentName = documentName;
      this.PageHandled = true;
    }
    public int Page { get; set; }
    public bool PageHandled { get; private set; }
    public string DocumentName { get; private set; }

    public void SetPage(int page)
    {
      this.Page = page;
      this.PageHandled = true;
    }
  }
}
