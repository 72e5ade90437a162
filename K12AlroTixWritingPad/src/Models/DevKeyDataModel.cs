using K12AlroTixWritingPad.Interops;

namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// 按鍵  裝置資訊Model
    /// </summary>
    public class DevKeyDataModel : BasicDevDataModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key"></param>
        /// <param name="type"></param>
        /// <param name="uid"></param>
        public DevKeyDataModel(int key, enumClientInfoType type, string uid) : base(type, uid)
        {
            // The raw code is kept next to the enum view. The cast does not check the value, so a
            // code with no KeyConstants member still becomes a keyType.
            this.key = key;
            this.keyType = (KeyConstants)key;
        }

        /// <summary>
        /// 按鍵字串
        /// </summary>
        public int key { get; set; }

        /// <summary>
        /// 按鍵類型
        /// </summary>
        public KeyConstants keyType { get; set; }
    }
}
