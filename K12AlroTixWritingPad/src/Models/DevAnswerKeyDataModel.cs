using K12AlroTixWritingPad.Interops;

namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// 答案按鍵 裝置資訊Model
    /// </summary>
    public class DevAnswerKeyDataModel : BasicDevDataModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key"></param>
        /// <param name="type"></param>
        /// <param name="uid"></param>
        public DevAnswerKeyDataModel(int index, string key, enumClientInfoType type, string uid) : base(type, uid)
        {
            // The answer is kept as the given string and index with no range or null check.
            // Pairing the two correctly is up to the caller.
            this.key = key;
            this.index = index;
        }

        /// <summary>
        /// 答案按鍵
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// index
        /// </summary>
        public int index { get; set; }
    }
}
