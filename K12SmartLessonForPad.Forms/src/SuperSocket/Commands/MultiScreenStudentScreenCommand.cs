/*
 * Handles key "ab". Screenshot JSON that may span several blocks is collected per session in the
 * static _sessionData map, keyed by SessionID, under a shared lock. On the last block the bytes
 * are decoded and the entry is removed. The handler then runs with the session, outside the lock.
 * There is no try/catch, so exceptions leave ExecuteCommand.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 学生屏幕截图命令
    /// </summary>
    public class MultiScreenStudentScreenCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        private static object _lock = new object();
        private List<byte> dicData;
        /// <summary>
        /// Keyed by session ID so that blocks from different connections go to separate buffers. An
        /// entry lives from block 1 until that session's final block.
        /// </summary>
        private static readonly Dictionary<string, List<byte>> _sessionData = new Dictionary<string, List<byte>>();
        public override string Name
        {
            get { return "ab"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            string json = null;
            lock (_lock)
            {
            if (requestInfo.CurrentBlockNo == 1)
            {
                dicData = new List<byte>();
                _sessionData[session.SessionID] = dicData;
                dicData.AddRange(requestInfo.Body);
            }
            else
            {
                // If no entry is stored for this session, TryGetValue leaves dicData null and
                // AddRange throws.
                _sessionData.TryGetValue(session.SessionID, out dicData);
                dicData.AddRange(requestInfo.Body);
            }
            if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
            {
                json = Encoding.UTF8.GetString(dicData.ToArray());
                _sessionData.Remove(session.SessionID);
            }
            }
            // json is set only on the final block, so the handler runs once per complete message,
            // after the lock is released.
            if (json != null)
            {
                var multiScreenStudentScreenCommandHandler = new MultiScreenStudentScreenCommandHandler(session);
                multiScreenStudentScreenCommandHandler.Execute(json);
            }
        }
    }
}
