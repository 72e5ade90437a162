using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using System.Collections.Generic;
using System.Drawing;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;

namespace K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel
{
    /// <summary>
    /// 清除文档标注事件模型
    /// </summary>
    public class DocumentDrawClearEventModel : IEventData
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="flag"></param>
        public DocumentDrawClearEventModel(PageType flag)
        {
            Flag = flag;
        }
        /// <summary>
        /// 来源模块
        /// </summary>
        public PageType Flag { get; set; }
    }

    /// <summary>
    /// 撤销文档标注事件模型
    /// </summary>
    public class DocumentDrawRedoEventModel : IEventData
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="flag"></param>
        public DocumentDrawRedoEventModel(PageType flag)
        {
            Flag = flag;
        }
        /// <summary>
        /// 来源模块
        /// </summary>
        public PageType Flag { get; set; }
    }



    /// <summary>
    /// 导出图片 PDF为图片格式
    /// </summary>
    public class DocumentImageExportEventModel : IEventData
    {
        /// <summary>
        /// The argument order is displayName first, then fileName. Both are strings, so swapping
        /// them still compiles.
        /// </summary>
        public DocumentImageExportEventModel(string displayName,string fileName)
        {
            this.displayName = displayName;
            this.fileName = fileName;
        }

        public string displayName { get; set; }
        public string fileName { get; set; }
    }
    /// <summary>
    /// 绘画状态改变触发的事件消息
    /// </summary>
    public class DrawPenStatusChangedEventModel : IEventData
    {
        /// <summary>
        /// Flag tells which page module changed pen state, so handlers for other modules can ignore
        /// the event.
        /// </summary>
        public DrawPenStatusChangedEventModel(bool isDrawing, PageType flag)
        {
            IsDrawing = isDrawing;
            Flag = flag;
        }

        public bool IsDrawing { get; set; }

        public PageType Flag { get; set; }
    }
    /// <summary>
    /// 绘画状态报告事件模型
    /// </summary>
    public  class DrawStatusReportEventModel:IEventData
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 是否有绘制
        /// </summary>
        public bool hasDraw { get; set; }
    }
    /// <summary>
    /// 图片涂鸦开关状态改变时触发
    /// </summary>
    public class ImageDrawStatusChangedEventModel : IEventData
    {
        public ImageDrawStatusChangedEventModel(bool isOpen, int flag)
        {
            IsOpen = isOpen;
            // 0 maps to PageType.IMAGE. Every other value, including negatives, maps to
            // ImageDetail; for example 1 and -1 both become ImageDetail.
            Flag = flag == 0 ? PageType.IMAGE : PageType.ImageDetail;
        }

        public bool IsOpen { get; set; }

        public PageType Flag { get; set; }
    }
    /// <summary>
    /// 图片标注颜色改变
    /// </summary>
    public class ImagePenColorChangedEventModel : IEventData
    {
        public ImagePenColorChangedEventModel(Color penColor, PageType flag)
        {
            // Color is a struct, so the value is copied and later changes by the sender do not
            // reach the event.
            PenColor = penColor;
            Flag = flag;
        }

        public Color PenColor { get; set; }

        public PageType Flag { get; set; }
    }

    /// <summary>
    /// 请求屏幕曲线点坐标
    /// </summary>
    public class RequestDrawPointEventModel : IEventData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="documentName"></param>
        /// <param name="page"></param>
        public RequestDrawPointEventModel(string documentName, int page)
        {
            this.name = documentName;
            this.page = page;
            // points starts as an empty list, not null, so handlers can add to it without a null
            // check.
            this.points = new List<DocumentImageDrawModel>();
        }
        /// <summary>
        /// 文档名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 页数
        /// </summary>
        public int page { get; set; }
        /// <summary>
        /// 获取的标划点列表
        /// </summary>
        public List<DocumentImageDrawModel> points { get; set; }
    }
}
