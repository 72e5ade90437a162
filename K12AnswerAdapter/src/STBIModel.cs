/*
 * Model for saving base-station info; Cmd 32 equals CMD_ID_STBI (0x20). The constructor keeps the
 * address array reference and the other values as passed, without validation.
 */
using System;

namespace K12AnswerAdapter
{
    // 保存基站信息
    public class STBIModel : BaseModel
    {
        // 基站设备地址
        public byte[] Address { get; set; }

        // 基站制造日期
        public DateTime ProductionDate { get; set; }

        // 基站名称
        public string BaseName { get; set; }

        public STBIModel(byte[] address, DateTime productionDate, string baseName)
            : base()
        {
            Cmd = 32;
            Address = address;
            ProductionDate = productionDate;
            BaseName = baseName;
        }
    }
}
