/*
 * Model for saving class-device info; Cmd 23 equals CMD_ID_STDI (0x17). The constructor stores the
 * serial, the address array reference and the production date exactly as passed.
 */
using System;

namespace K12AnswerAdapter
{
    // 保存上课器信息
    public class STDIModel : BaseModel
    {
        // 上课器 SN
        public string DeviceSN { get; set; }

        // 上课器地址
        public byte[] Address { get; set; }

        // 上课器制造日期
        public DateTime ProductionDate { get; set; }

        public STDIModel(string deviceSN, byte[] address, DateTime productionDate)
            : base()
        {
            Cmd = 23;
            DeviceSN = deviceSN;
            Address = address;
            ProductionDate = productionDate;
        }
    }
}
