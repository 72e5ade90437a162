/*
 * Set-channel model; Cmd 15 equals CMD_ID_STBC (0x0F), and the channel is stored unchecked.
 */
namespace K12AnswerAdapter
{
    // 设置基站频道
    public class STBCModel : BaseModel
    {
        // 基站频道
        public int Channel { get; set; }

        public STBCModel(int channel)
            :base()
        {
            Cmd = 15;
            Channel = channel;
        }
    }
}
