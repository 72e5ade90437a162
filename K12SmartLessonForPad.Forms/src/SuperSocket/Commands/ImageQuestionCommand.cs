/*
 * Handles key "19", whose JSON may arrive in several numbered blocks. Block 1 creates a new
 * dicData buffer and every block's body is appended to it. When CurrentBlockNo equals
 * TotalBlockCount, the joined bytes are decoded as UTF-8 and handed to a new
 * ImageQuestionCommandHandler. Errors are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class ImageQuestionCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Holds the partial message across calls on this command instance.
        /// </summary>
        private List<byte> dicData;
        public override string Name
        {
            get { return "19"; }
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
                // Example: a message sent as 2 blocks runs the handler only on block 2. A block
                // numbered above 1 with no earlier block 1 meets a null dicData, and the exception
                // is logged.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    string json = Encoding.UTF8.GetString(dicData.ToArray());
                    ImageQuestionCommandHandler imageQuestionCommandHandler = new ImageQuestionCommandHandler();
                    imageQuestionCommandHandler.Execute(json);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
