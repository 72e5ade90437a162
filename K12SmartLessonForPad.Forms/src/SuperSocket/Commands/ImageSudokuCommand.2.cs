/*
 * Rebuilds requests keyed "16" from numbered blocks into one byte buffer kept on the command
 * object, then decodes it as UTF-8 and passes the text to a new ImageSudokuCommandHandler;
 * LogTimeCommandFilter times each call.
 */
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
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class ImageSudokuCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// The buffer grows with each block, and ToArray copies it once, when the last block is in.
        /// </summary>
        List<byte> dicData;
        public override string Name
        {
            get
            {
                return "16";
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
                    dicData.AddRange(requestInfo.Body);
                }
                // The last block is recognised only when CurrentBlockNo equals TotalBlockCount;
                // with a total of 2, block 1 waits and block 2 dispatches. If that equality never
                // occurs, nothing is dispatched and the buffer stays until the next block 1.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    var str=Encoding.UTF8.GetString(dicData.ToArray());

                    ImageSudokuCommandHandler imageTransform = new ImageSudokuCommandHandler(Name);
                    imageTransform.Execute(str);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
