/*
 * Handles key "30", whose JSON may arrive split across numbered blocks. Each block's body is
 * appended to dicData, and block 1 starts a fresh buffer. When CurrentBlockNo reaches
 * TotalBlockCount, the joined bytes are decoded as UTF-8 and passed to a new
 * BoardAnnotationCommandHandler. Errors are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 黑板批注
    /// </summary>
    public class BoardAnnotationCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        private static object _lock = new object();
        /// <summary>
        /// Kept on the command instance between calls; it holds the bytes of the message being
        /// assembled.
        /// </summary>
        private List<byte> dicData;
        public override string Name
        {
            get { return "30"; }
        }
        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                if (requestInfo.CurrentBlockNo == 1)
                {
                    dicData = new List<byte>();
                    dicData.AddRange(requestInfo.Body);
                }
                else
                {
                    dicData.AddRange(requestInfo.Body);
                }
                // Example: with TotalBlockCount 3, blocks 1, 2 and 3 fill one buffer and only
                // block 3 runs the handler. A one-block message starts and finishes in the same
                // call. A later block with no earlier block 1 finds dicData null, and the
                // exception is logged.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    string json = Encoding.UTF8.GetString(dicData.ToArray());
                    BoardAnnotationCommandHandler boardAnnotationCommandHandler = new BoardAnnotationCommandHandler();
                    boardAnnotationCommandHandler.Execute(json);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
