using K12AlroTixWritingPad.Interops;

namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// 姓名 裝置資訊Model
    /// </summary>
    public class DevNameDataModel : BasicDevDataModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        /// <param name="uid"></param>
        /// <param name="name"></param>
        /// <param name="barcode"></param>
        public DevNameDataModel(enumClientInfoType type, string uid, string name, string barcode) : base(type, uid, name, barcode) { }
    }
}
