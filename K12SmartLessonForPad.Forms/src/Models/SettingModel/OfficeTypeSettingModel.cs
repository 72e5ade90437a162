using System;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.Models;

namespace K12SmartLessonForPad.Forms.Models.SettingModel
{
    /// <summary>
    /// Office类型的预览对象
    /// </summary>
    public class OfficeTypeSettingModel:IEventData
    {
        /// <summary>
        /// 当前类型 0：默认word；1：WPS Office; 2：微软office
        /// </summary>
        public int Type { get; set; }
    }
}
