/*
 * Handles requests keyed "19" whose body may come in several numbered blocks. Block 1 starts a new
 * byte buffer on the command object, later blocks add to it, and the final block triggers UTF-8
 * decoding and a new ImageQuestionCommandHandler.
 */
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Text;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.States;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Metadata;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class ImageQuestionCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Bytes are appended exactly as received, so the blocks must arrive in block order.
        /// </summary>
        List<byte> dicData;

        public override string Name
        {
            get
            {
                return "19";
            }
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
                    // If no block 1 has been seen yet, the buffer is null and AddRange throws,
                    // which the catch logs.
                    dicData.AddRange(requestInfo.Body);
                }

                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    // Decoding waits for the last block, so a multi-byte UTF-8 character split
                    // across two blocks is still read correctly.
                    var str =Encoding.UTF8.GetString(dicData.ToArray());

                    ImageQuestionCommandHandler imageQuestion = new ImageQuestionCommandHandler(Name);
                    imageQuestion.Execute(str);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
