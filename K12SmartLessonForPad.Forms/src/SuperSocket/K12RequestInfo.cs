/*
 * A binary request carrying the command key and body, plus the body length and the block count and
 * block index that K12ReceiveFilter reads from the header.
 */
using SuperSocket.SocketBase.Protocol;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    public class K12RequestInfo:BinaryRequestInfo
    {
        public int ContentLength { get; set; }
        /// <summary>
        /// 总分包次数
        /// </summary>
        public int TotalBlockCount { get; set; }
        /// <summary>
        /// 第几次分包
        /// </summary>
        public int CurrentBlockNo { get; set; }
        public K12RequestInfo(string key, byte[] body)
            : base(key, body)
        {
            
        }
    }
}
