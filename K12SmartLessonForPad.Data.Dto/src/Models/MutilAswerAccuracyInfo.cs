using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Answer accuracy per question, shown as a chart or a table.
    /// </summary>
    public class MutilAswerAccuracyInfo : IEventData
    {
        /// <summary>
        /// 1 shows the statistics, 0 closes them.
        /// </summary>
        public int Flag { get; set; }
        public int Type { get; set; }
        public string QuestionName { get; set; }
        public QuestionAccuracy[] questionAccuracy { get; set; }

        public class QuestionAccuracy
        {
            public int QNumber { get; set; }

            public double Accur { get; set; }
        }
    }
}
