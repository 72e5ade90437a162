/*
 * Rebuilds a message split into blocks under key "16". Block 1 resets the byte buffer, every later
 * block extends it, and when the block number reaches the total count the buffer is decoded as
 * UTF-8 and run through ImageSudokuCommandHandler.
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
    public class ImageSudokuCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Accumulated block bytes, kept on the command object so they survive from one call to the
        /// next.
        /// </summary>
        private List<byte> dicData;

        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "16"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Blocks are expected in ascending order from 1. Without an earlier block 1 the
                // buffer is null and the AddRange failure is logged, and a repeated block 1
                // restarts the buffer.
                if (requestInfo.CurrentBlockNo == 1)
                {
                    dicData = new List<byte>();
                    dicData.AddRange(requestInfo.Body);
                }
                else
                {
                    dicData.AddRange(requestInfo.Body);
                }
                // Example: with TotalBlockCount 4, only the fourth call decodes and dispatches. A
                // single-block message is reset and dispatched at once.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    string json = Encoding.UTF8.GetString(dicData.ToArray());
                    var handler = new ImageSudokuCommandHandler();
                    handler.Execute(json);
                }
            }
            catch (Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
