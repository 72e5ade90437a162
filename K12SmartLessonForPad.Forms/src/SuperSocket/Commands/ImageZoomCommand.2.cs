/*
 * Handles requests keyed "18" whose body may be sent in several blocks. The bytes pile up in a
 * buffer held by the command object and, once the final block is in, are decoded as UTF-8 and sent
 * to a new ImageZoomCommandHandler. LogTimeCommandFilter times each call.
 */
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Text;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 画面推送放大事件
    /// </summary>
    [LogTimeCommandFilter]
    public class ImageZoomCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        List<byte> dicData ;

        public override string Name
        {
            get
            {
                return "18";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Starting over on block 1 means a message that never finished is simply discarded
                // when the next one begins.
                if (requestInfo.CurrentBlockNo == 1)
                {
                    dicData = new List<byte>();
                    dicData.AddRange(requestInfo.Body);
                }
                else
                {
                    dicData.AddRange(requestInfo.Body);
                }
                // With TotalBlockCount 1, the same call creates the buffer and dispatches it.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    var str = Encoding.UTF8.GetString(dicData.ToArray());
                    ImageZoomCommandHandler imageZoom = new ImageZoomCommandHandler(Name);
                    imageZoom.Execute(str);
                }
            }
            catch (Exception ex)
            {
                // A failure on any block is logged here, and the buffer keeps whatever was added
                // before the failure.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }

        private void CallBack(ImageOperate imageModel, bool result, Exception ex)
        {

        }

    }
}
