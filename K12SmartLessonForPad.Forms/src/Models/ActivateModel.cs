using System;
using System.ComponentModel;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// ExpirationDate is nullable, so readers must handle a missing date.
    /// </summary>
    public class ActivateModel
    {
        public string MachineCode { get; set; }
        public string ActiveCode { get; set; }
        public string SchoolCode { get; set; }
        public ProductLevel Level { get; set; }
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// The numbering differs from PlatformActivateDataModel.Mode, whose comment gives 0 as Pad.
        /// Under that comment, Mode 0 maps to Pad = 1 here, so casting Mode directly gives the
        /// wrong level.
        /// </summary>
        public enum ProductLevel
        {
            /// <summary>
            /// The Description text is for display. All = 0 is also the value of an unset Level.
            /// </summary>
            [Description("不限制")]
            All = 0,

            [Description("Pad版本")]
            Pad = 1,

            [Description("答题器版本")]
            Adapter = 2,

            [Description("移动版本")]
            Basic = 3
        }
    }

    /// <summary>
    /// 激活平台请求
    /// </summary>
    public class PlatformActivateRequestModel : EventBus.IEventData
    {
        /// <summary>
        /// 激活码
        /// </summary>
        public string ActiveCode { get; set; }

        /// <summary>
        /// 机器码
        /// </summary>
        public string MachineCode { get; set; }

        /// <summary>
        /// 学校代码
        /// </summary>
        public string SchoolCode { get; set; }

        /// <summary>
        /// Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Secret
        /// </summary>
        public string Secret { get; set; }
    }

    /// <summary>
    /// 激活平台实体
    /// </summary>
    public class PlatformActivateModel
    {
        /// <summary>
        /// 是否验证成功
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// ErrorMessage
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// Here the expiry arrives as a string (ExpiredDate), unlike ActivateModel.ExpirationDate,
        /// and must be parsed before use.
        /// </summary>
        public PlatformActivateDataModel Data { get; set; }
    }

    /// <summary>
    /// 激活平台返回包裹实体
    /// </summary>
    public class PlatformActivateDataModel
    {
        /// <summary>
        /// 学校code
        /// </summary>
        public string SchoolCode { get; set; }

        /// <summary>
        /// 版本：0=平板版，1=答题器版，2=基础版
        /// </summary>
        public int Mode { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        public string ExpiredDate { get; set; }
    }

    /// <summary>
    /// 激活Pad传入实体
    /// </summary>
    public class PadActivateModel : EventBus.IEventData
    {
        /// <summary>
        /// 激活时间戳
        /// </summary>
        public long Timestamp { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime ExpiredTime { get => Utility.TimeUtils.ConvertUnixToDataTime(Timestamp.ToString()); }
    }
}
