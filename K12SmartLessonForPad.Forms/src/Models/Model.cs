using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Utility;
using TimeUtils = K12SmartLessonForPad.Forms.Utility.TimeUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 激活模型
    /// </summary>
    public class ActivateModel
    {
        /// <summary>
        /// 机器码
        /// </summary>
        public string MachineCode { get; set; }
        /// <summary>
        /// 激活码
        /// </summary>
        public string ActiveCode { get; set; }
        /// <summary>
        /// 学校编码
        /// </summary>
        public string SchoolCode { get; set; }
        /// <summary>
        /// 产品等级
        /// </summary>
        public ProductLevel Level { get; set; }
        /// <summary>
        /// 终止日期
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// 1 pad 2答题器 3 移动版 4手写板
        /// </summary>
        public enum ProductLevel
        {
            /// <summary>
            /// The numbers are fixed: 0 means no restriction, and 1 to 4 map to the editions.
            /// Stored or received levels keep their meaning only while these values stay the same.
            /// </summary>
            [Description("不限制")]
            All = 0,
            [Description("Pad版本")]
            Pad = 1,
            [Description("答题器版本")]
            Adapter = 2,
            [Description("移动版本")]
            Basic = 3,
            [Description("手写板版本")]
            WritePad = 4
        }
    }
    /// <summary>
    /// 平台激活请求模型
    /// </summary>
    public class PlatformActivateRequestModel : IEventData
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
        /// 学校编码
        /// </summary>
        public string SchoolCode { get; set; }
        public string Code { get; set; }
        public string Secret { get; set; }
    }

    /// <summary>
    /// 平台激活响应模型
    /// </summary>
    public class PlatformActivateModel
    {
        /// <summary>
        /// 验证结果 正确 true ;不正确请跳转到激活画面
        /// </summary>
        public bool IsValid { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        public PlatformActivateDataModel Data { get; set; }
    }
    /// <summary>
    /// 平台激活数据模型
    /// </summary>
    public class PlatformActivateDataModel
    {
        /// <summary>
        /// 学校编码
        /// </summary>
        public string SchoolCode { get; set; }
        /// <summary>
        /// 激活模式
        /// </summary>
        public int Mode { get; set; }
        /// <summary>
        /// 截止日期
        /// </summary>
        public string ExpiredDate { get; set; }
    }
    /// <summary>
    /// 从服务器获取的激活时间
    /// </summary>
    public class PadActivateModel : IEventData
    {
        /// <summary>
        /// 时间
        /// </summary>
        public long Timestamp { get; set; }

        /// <summary>
        /// 根据时间戳转换成时间
        /// </summary>
        public DateTime ExpiredTime
        {
            // This is recomputed from Timestamp on every read, so it always follows the current
            // Timestamp.
            get { return TimeUtils.ConvertUnixToDataTime(Timestamp.ToString()); }
        }
    }





    /// <summary>
    /// 服务器还原状态响应模型
    /// </summary>
    public class ServerVaildRecordModel
    {
        /// <summary>
        /// 激活状态
        /// </summary>
        public bool IsVaild { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
    }
    /// <summary>
    /// 服务器校验结果模型
    /// </summary>
    public class ServerVerifyResult
    {
        /// <summary>
        /// Type tells whether a failure came from local activation control or from the network.
        /// None marks a correct result.
        /// </summary>
        public ServerVerifyResult(ErrorType type, bool isVaild, string errorMsg)
        {
            this.Type = type;
            this.IsVaild = isVaild;
            this.ErrorMsg = errorMsg;
        }

        /// <summary>
        /// None is 0, so a default ErrorType reads as no error.
        /// </summary>
        public enum ErrorType
        {
            /// <summary>
            /// 正确
            /// </summary>
            None,
            /// <summary>
            /// 本地激活管控错误
            /// </summary>
            Local,
            /// <summary>
            /// 网络错误
            /// </summary>
            Network
        }
        /// <summary>
        /// 类型
        /// </summary>
        public ErrorType Type { get; set; }
        /// <summary>
        /// 激活状态
        /// </summary>
        public bool IsVaild { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
    }



    /// <summary>
    /// 学校名称记录
    /// </summary>
    public class SchoolNameRecord
    {
        public string SchoolName { get; set; }
    }



    /// <summary>
    /// 在线离线白名单返回结果
    /// </summary>
    public class WhitelistModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public WhitelistModel()
        {
            // region_info starts empty, so a response without that field leaves an empty list
            // rather than null. An explicit null in the JSON still sets it to null.
            region_info = new List<RegionItem>();
        }
        /// <summary>
        /// The property names are the JSON field names, so renaming them stops these fields from
        /// binding.
        /// </summary>
        public bool is_global_update { get; set; }
        public List<RegionItem> region_info { get; set; }
    }
    /// <summary>
    /// 在线离线白名单返回地区列表
    /// </summary>
    public class RegionItem
    {
        /// <summary>
        /// The names match the JSON fields directly, so they must not be renamed.
        /// </summary>
        public string region_name { get; set; }
        public string region_code { get; set; }
    }
    /// <summary>
    /// 激活码、学校编码、机器码记录
    /// </summary>
    public class MachineCodeChange
    {
        /// <summary>
        /// 激活码
        /// </summary>
        public string active_code { get; set; }
        /// <summary>
        /// 学校编码
        /// </summary>
        public string school_code { get; set; }
        /// <summary>
        /// 机器码
        /// </summary>
        public string machine_code { get; set; }
    }










    /// <summary>
    /// 答题器结束试卷
    /// </summary>
    public class AdpaterEndQuestionModel : IEventData
    {



    }


}
