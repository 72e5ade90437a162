namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// Property names are the JSON keys when serialized, so renaming one changes the key. Scores,
    /// rate and numbering are strings; only optionNum, type and isCurrent are typed.
    /// </summary>
    public class JsonQuestionModel
    {
        /// <summary>
        /// 解析
        /// </summary>
        public string analysis { get; set; }

        /// <summary>
        /// 答案
        /// </summary>
        public string answer { get; set; }

        /// <summary>
        /// 小题序号
        /// </summary>
        public string bNumber { get; set; }

        /// <summary>
        /// 小题
        /// </summary>
        public string bTitle { get; set; }

        /// <summary>
        /// 包体
        /// </summary>
        public string body { get; set; }

        /// <summary>
        /// 是否是当前
        /// </summary>
        public bool isCurrent { get; set; }

        /// <summary>
        /// 缺失分数
        /// </summary>
        public string missingScore { get; set; }

        /// <summary>
        /// 选项个数
        /// </summary>
        public int optionNum { get; set; }

        /// <summary>
        /// 正确率
        /// </summary>
        public string rate { get; set; }

        /// <summary>
        /// 大题序号
        /// </summary>
        public string sNumber { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        public string score { get; set; }

        /// <summary>
        /// 题目类型,1单选，2多选，3填空，4主观，5判断
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 题目index
        /// </summary>
        public string uuid { get; set; }

    }
}
