/*
 * Collects requests keyed "17" that may be split into blocks, appending each block's body to a
 * buffer held on the command object. When the last block arrives, the joined bytes are decoded as
 * UTF-8 and passed to a new ImageDrawCommandHandler. LogTimeCommandFilter times each call.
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
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 画面推送浏览事件
    /// </summary>
    [LogTimeCommandFilter]
    public class ImageDrawCommand :CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// The buffer is null until block 1 arrives, and each block 1 replaces it, dropping any
        /// half-built message.
        /// </summary>
        List<byte> dicData;
        public override string Name
        {
            get
            {
                return "17";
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
                // For a body split into 4 blocks, calls 1 to 3 only gather bytes and call 4
                // dispatches, and the filter times each call separately.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    var str = Encoding.UTF8.GetString(dicData.ToArray());
                    ImageDrawCommandHandler imageDraw = new ImageDrawCommandHandler(Name);
                    imageDraw.Execute(str);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
