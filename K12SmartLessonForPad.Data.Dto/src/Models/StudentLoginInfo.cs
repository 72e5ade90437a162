using System;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Sent over the event bus as IEventData; every property has a public setter, so publishers and
    /// handlers can each change it.
    /// </summary>
    public class StudentLoginInfo : IEventData
    {
        /// <summary>
        /// 是否為畫筆學生
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Student Id
        /// </summary>
        public string Kid { get; set; }
        /// <summary>
        /// 網路是否有連線
        /// </summary>
        public bool IsConnection { get; set; }
    }
}
