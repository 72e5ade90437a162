using K12AlroTixWritingPad.Interops;

namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// 學員 UID 裝置資訊Model
    /// </summary>
    public class DevUidDataModel : BasicDevDataModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        /// <param name="uid"></param>
        /// <param name="name"></param>
        /// <param name="barcode"></param>
        public DevUidDataModel(enumClientInfoType type, string uid, string name, string barcode) : base(type, uid, name, barcode) { }
    }
}
