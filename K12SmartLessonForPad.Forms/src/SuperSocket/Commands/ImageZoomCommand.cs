/*
 * Assembles a multi-block message under key "18". The first block opens a new byte buffer, later
 * blocks append to it, and on the last block the buffer is decoded as UTF-8 and passed to
 * ImageZoomCommandHandler. Errors are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class ImageZoomCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Bytes gathered so far, held on the command instance across calls.
        /// </summary>
        private List<byte> dicData;
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "18"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Block 1 always starts over, dropping any unfinished buffer. A later block
                // arriving before any block 1 hits a null buffer, and the exception is logged.
                if (requestInfo.CurrentBlockNo == 1)
                {
                    dicData = new List<byte>();
                    dicData.AddRange(requestInfo.Body);
                }
                else
                {
                    dicData.AddRange(requestInfo.Body);
                }
                // Example: TotalBlockCount 3 dispatches on the third call, and TotalBlockCount 1
                // dispatches on the first.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    // The buffer is not cleared after dispatch. It is replaced only when the next
                    // block 1 arrives.
                    string json = Encoding.UTF8.GetString(dicData.ToArray());
                    var handler = new ImageZoomCommandHandler();
                    handler.Execute(json);
                }
            }
            catch (System.Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }     
        }
        private void CallBack(ImageOperate imageModel, bool result, Exception ex)
        {
            
        }
        #endregion
    }
}
