/*
 * Reassembles a message sent in numbered blocks under key "17". Block 1 starts a fresh byte buffer
 * and later blocks append to it. When the last block arrives, the whole buffer is decoded as UTF-8
 * and passed to ImageDrawCommandHandler.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class ImageDrawCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// The buffer lives on the command instance, so it carries bytes from one ExecuteCommand
        /// call to the next.
        /// </summary>
        private List<byte> dicData;

        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "17"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Blocks must arrive in order starting at 1. A new block 1 throws away any partial
                // buffer. If block 1 has never arrived, the buffer is null, and AddRange throws,
                // which is logged.
                if (requestInfo.CurrentBlockNo == 1)
                {
                    dicData = new List<byte>();
                    dicData.AddRange(requestInfo.Body);
                }
                else
                {
                    dicData.AddRange(requestInfo.Body);
                }
                // Example: with TotalBlockCount 3, calls 1 and 2 only buffer and call 3
                // dispatches. A one-block message resets and dispatches in the same call.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    string json = Encoding.UTF8.GetString(dicData.ToArray());
                    var handler = new ImageDrawCommandHandler();
                    handler.Execute(json);
                }
            }
            catch (System.Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
