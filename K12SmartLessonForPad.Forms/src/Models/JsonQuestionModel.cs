namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 问题的发送形式  分为文字和文件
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
        /// Lower-case property names become the JSON field names under Newtonsoft.Json, so renaming
        /// one changes the message.
        /// </summary>
        public string bNumber { get; set; }

        public string bTitle { get; set; }

        /// <summary>
        /// 主题
        /// </summary>
        public string body { get; set; }

        public bool isCurrent { get; set; }

        public string missingScore { get; set; }

        /// <summary>
        /// 选项的个数
        /// </summary>
        public int optionNum { get; set; }

        public string rate { get; set; }

        public string sNumber { get; set; }

        /// <summary>
        /// 分数
        /// </summary>
        public string score { get; set; }

        /// <summary>
        /// 问题类型  XT 选择 TF 对错 TK 填空 WD 问答
        /// </summary>
        public int type { get; set; }

        public string uuid { get; set; }
    }
}
