/*
 * Event data that pairs a DistributeQuestionModel with a list of QuestionModel.
 */
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12SmartLessonForPad.EventBus;
using System.Collections.Generic;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Models.WritingPad
{
    public class WritePadStartQuestionEventModel : IEventData
    {
        /// <summary>
        /// Stores both references as passed; null values are accepted, and either can be replaced
        /// later through the public setters.
        /// </summary>
        public WritePadStartQuestionEventModel(DistributeQuestionModel distributeQuestion, List<QuestionModel> questions)
        {
            DistributeQuestion = distributeQuestion;
            Questions = questions;
        }
        /// <summary>
        /// 分配的问题
        /// </summary>
        public DistributeQuestionModel DistributeQuestion { get; set; }
        /// <summary>
        /// 问题列表
        /// </summary>
        public List<QuestionModel> Questions { get; set; }
    }
}
