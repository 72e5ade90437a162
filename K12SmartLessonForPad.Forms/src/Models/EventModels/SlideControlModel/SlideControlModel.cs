using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using System;

namespace K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel
{
    /// <summary>
    /// 基础页码相关实体模型
    /// </summary>
    public abstract class BasePageEventModel
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="pageType"></param>
        public BasePageEventModel(PageType pageType)
        {
            // Every page event carries its PageType through this base class, so one handler can
            // filter events by module.
            Type = pageType;
        }

        /// <summary>
        /// 类型
        /// </summary>
        public PageType Type { get; set; }
    }

    /// <summary>
    /// 工具栏菜单关闭事件实体
    /// </summary>
    public class ToolClosedEventModel :BasePageEventModel, IEventData
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="pageType"></param>
        public ToolClosedEventModel(PageType pageType):base(pageType)
        {
        }
    }

    /// <summary>
    /// 工具栏显示开关
    /// </summary>
    public class ToolDisplayControlEventModel : IEventData
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="flag"></param>
        public ToolDisplayControlEventModel(bool flag)
        {
            Flag = flag;
        }

        /// <summary>
        /// 类型
        /// </summary>
        public bool Flag { get; set; }
    }

    /// <summary>
    /// 退出事件模型
    /// </summary>
    public class ExitEventModel:IEventData
    {

    }

    /// <summary>
    /// 下一页页码事件实体
    /// </summary>
    public class NextPageEventModel : BasePageEventModel, IEventData
    {
        /// <summary>
        /// This overload leaves Page at 0 and PageHandled false. A handler that decides the page
        /// calls SetPage, which sets both.
        /// </summary>
        public NextPageEventModel(string documentName, PageType pageType) : base(pageType)
        {
            DocumentName = documentName;
        }

        /// <summary>
        /// Passing the page here marks it as already handled.
        /// </summary>
        public NextPageEventModel(string documentName, int page, PageType pageType) : base(pageType)
        {
            Page = page;
            DocumentName = documentName;
            PageHandled = true;
        }

        /// <summary>
        /// 页数
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// 此页码是否已经被处理
        /// </summary>
        public bool PageHandled { get; private set; }

        /// <summary>
        /// 文档名称
        /// </summary>
        public string DocumentName { get; private set; }

        /// <summary>
        /// 设置页码
        /// </summary>
        /// <param name="page"></param>
        public void SetPage(int page)
        {
            // Page and PageHandled are set together. Because PageHandled has a private setter, it
            // never goes back to false once true.
            Page = page;
            PageHandled = true;
        }
    }

    /// <summary>
    /// 换页事件模型
    /// </summary>
    public class PageEventModel : BasePageEventModel,IEventData
    {
        /// <summary>
        /// Same pattern as NextPageEventModel, except PageHandled has a public setter and can be
        /// reset by a handler.
        /// </summary>
        public PageEventModel(string documentName, PageType pageType) : base(pageType)
        {
            DocumentName = documentName;
        }

        public PageEventModel(string documentName, int page, PageType pageType) : base(pageType)
        {
            Page = page;
            DocumentName = documentName;
            PageHandled = true;
        }

        /// <summary>
        /// Page 0 is the default, and SetPage(0) is also allowed. Test PageHandled, not Page, to
        /// know whether a page was set.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// 文档文件名
        /// </summary>
        public string DocumentName { get; private set; }

        /// <summary>
        /// 此页是否已经被处理
        /// </summary>
        public bool PageHandled { get; set; }

        /// <summary>
        /// 设置页码
        /// </summary>
        /// <param name="page"></param>
        public void SetPage(int page)
        {
            Page = page;
            PageHandled = true;
        }

    }

    /// <summary>
    /// 上一页事件模型
    /// </summary>
    public class PreviousPageEventModel : BasePageEventModel, IEventData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageType"></param>
        public PreviousPageEventModel(string documentName, PageType pageType) : base(pageType)
        {
            // Page stays 0 and PageHandled false until a handler calls SetPage.
            DocumentName = documentName;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageType"></param>
        public PreviousPageEventModel(string documentName, int page, PageType pageType) : base(pageType)
        {
            Page = page;
            DocumentName = documentName;
            PageHandled = true;
        }
        /// <summary>
        /// 页码
        /// </summary>
        public int Page { get; set; }
        /// <summary>
        /// 此页是否已处理
        /// </summary>
        public bool PageHandled { get; private set; }
        /// <summary>
        /// 文档文件名
        /// </summary>
        public string DocumentName { get; private set; }
        /// <summary>
        /// 设置页码
        /// </summary>
        /// <param name="page"></param>
        public void SetPage(int page)
        {
            // As in NextPageEventModel, PageHandled can only become true.
            Page = page;
            PageHandled = true;
        }
    }
}
