/*
 * Collects a block-split message under key "15". The first block creates a new buffer, each
 * following block is appended, and on the final block the joined bytes are decoded as UTF-8 and
 * handed to ImageOpenCommandHandler.
 */
using System;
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
    public class ImageOpenCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Per-instance storage for the blocks received so far. It persists between calls and is
        /// replaced only when a block numbered 1 comes in.
        /// </summary>
        private List<byte> dicData;
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "15"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Order matters. A later block before any block 1 meets a null buffer, and the
                // exception is logged, while a fresh block 1 discards unfinished data.
                if (requestInfo.CurrentBlockNo == 1)
                {
                    dicData = new List<byte>();
                    dicData.AddRange(requestInfo.Body);
                }
                else
                {
                    dicData.AddRange(requestInfo.Body);
                }
                // Example: for TotalBlockCount 2, block 1 buffers and block 2 completes and
                // dispatches. For TotalBlockCount 1, the single call does both.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    string json = Encoding.UTF8.GetString(dicData.ToArray());
                    var handler = new ImageOpenCommandHandler();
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
