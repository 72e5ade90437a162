using K12AlroTixWritingPad.Interops;

namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// 基礎 裝置資Model
    /// </summary>
    public abstract class BasicDevDataModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        /// <param name="uid"></param>
        public BasicDevDataModel(enumClientInfoType type, string uid)
        {
            // Only type and uid are set here, so name and barcode stay null for models built
            // through this constructor.
            this.type = type;
            this.uid = uid;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        /// <param name="uid"></param>
        /// <param name="name"></param>
        /// <param name="barcode"></param>
        public BasicDevDataModel(enumClientInfoType type, string uid, string name, string barcode)
        {
            // Every argument is stored as given, with no null or empty check, so callers decide
            // what an unknown name or barcode looks like.
            this.type = type;
            this.uid = uid;
            this.name = name;
            this.barcode = barcode;
        }

        /// <summary>
        /// 裝置辨別碼
        /// </summary>
        public string uid { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 裝置號碼
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 類型
        /// </summary>
        public enumClientInfoType type { get; set; }
    }
}
