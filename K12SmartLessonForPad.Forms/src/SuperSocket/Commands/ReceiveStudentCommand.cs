/*
 * Rebuilds a block-split message under key "03". Block 1 starts a new byte buffer, later blocks
 * append, and on the last block the whole buffer is decoded as UTF-8 and passed to
 * ReceiveStudentCommandHandler. It carries LoggedInValidationFilter as well as
 * LogTimeCommandFilter.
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
    /// <summary>
    /// 接收学生数据
    /// </summary>
    [LoggedInValidationFilter]
    [LogTimeCommandFilter]
    public class ReceiveStudentCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Bytes collected so far, held on the command instance across calls.
        /// </summary>
        private List<byte> dicData;

        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "03"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Blocks must arrive in order from 1. A new block 1 discards unfinished data. A
                // later block before any block 1 finds a null buffer, and the exception is logged.
                if (requestInfo.CurrentBlockNo == 1)
                {
                    dicData = new List<byte>();
                    dicData.AddRange(requestInfo.Body);
                }
                else
                {
                    dicData.AddRange(requestInfo.Body);
                }
                // Example: with TotalBlockCount 5, only the fifth call decodes and dispatches. A
                // single-block message resets and dispatches at once.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    // The decode happens only after all blocks are joined, so multibyte UTF-8
                    // characters split across block edges come out whole.
                    string json = Encoding.UTF8.GetString(dicData.ToArray());
                    var handler = new ReceiveStudentCommandHandler();
                    handler.Execute(json);
                }
            }
            catch (System.Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name+".Exception", exp);
            }
        }

        #endregion
    }
}
