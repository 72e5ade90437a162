/*
 * Event data naming the kids chosen for the big screen.
 */
using K12SmartLessonForPad.EventBus;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Models.WritingPad
{
    public class WritingPadExhibitionModel : IEventData
    {
        public WritingPadExhibitionModel()
        {
            // Starts kids empty, so names can be added without a null check.
            kids = new List<string>();
        }

        /// <summary>
        /// 0表示全员上大屏,1表示手动选择上大屏
        /// </summary>
        public int flag { get; set; }

        /// <summary>
        /// 上大屏的人
        /// </summary>
        public List<string> kids { get; set; }
    }
}
