/*
 * Binary request holding the key and body together with the length and block fields from the
 * header.
 */
using SuperSocket.SocketBase.Protocol;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    public class K12RequestInfo : BinaryRequestInfo
    {
        /// <summary>
        /// 整个内容的长度
        /// </summary>
        public int ContentLength { get; set; }
        /// <summary>
        /// 分包总数
        /// </summary>
        public int TotalBlockCount { get; set; }
        /// <summary>
        /// 当前是第几个分包
        /// </summary>
        public int CurrentBlockNo { get; set; }
        /// <summary>
        /// The header fields stay zero until ResolveRequestInfo's initializer sets them.
        /// </summary>
        public K12RequestInfo(string key, byte[] body)
            : base(key, body)
        {
            
        }

    }
}
