/*
 * Reassembles requests keyed "30" that may arrive split into numbered blocks, then decodes the
 * joined bytes as UTF-8 for a new BoardAnnotationCommandHandler. The buffer lives on the command
 * object between calls, so blocks must arrive in order starting at 1.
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
    public class BoardAnnotationCommand :  CommandBase<K12SocketSession, K12RequestInfo>
    {
        private static object _lock = new object();
        /// <summary>
        /// Holds the bytes gathered so far for the message in progress. It is null until block 1
        /// arrives, and each block 1 replaces it, dropping any unfinished message.
        /// </summary>
        List<byte> dicData;
        public override string Name
        {
            get
            {
                return "30";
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
                    // A later block that arrives before any block 1 finds the buffer null, and the
                    // exception is caught and logged.
                    dicData.AddRange(requestInfo.Body);
                }
                // With TotalBlockCount 3, blocks 1 and 2 only collect bytes and block 3 triggers
                // decoding. A one-block message is dispatched in the same call that creates the
                // buffer.
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    var str = Encoding.UTF8.GetString(dicData.ToArray());
                    BoardAnnotationCommandHandler documentOperate = new BoardAnnotationCommandHandler(Name);
                    documentOperate.Execute(str);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
