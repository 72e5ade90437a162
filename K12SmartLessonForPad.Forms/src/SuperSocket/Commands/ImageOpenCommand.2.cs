/*
 * Reassembles a request split into blocks. Block 1 starts a new byte buffer, later blocks append
 * to it, and when the current block number equals the total count the whole buffer is decoded as
 * UTF-8 JSON and given to ImageOpenCommandHandler. Exceptions are logged and not rethrown.
 */
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using System;
using System.Collections.Generic;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 图像文件打开命令
    /// </summary>
    [LogTimeCommandFilter]
    public class ImageOpenCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Buffer kept on the command instance between calls and replaced at every block 1. The
        /// blocks of one message must arrive in order, before the next message's block 1.
        /// </summary>
        List<byte> dicData;
        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // Key SuperSocket matches to route requests to this command.
                return "15";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Block numbers start at 1. For example, with 3 blocks, call 1 creates the buffer
                // and calls 2 and 3 append.
                if (requestInfo.CurrentBlockNo == 1)
                {
                    dicData = new List<byte>();
                    dicData.AddRange(requestInfo.Body);
                }
                else
                {
                    dicData.AddRange(requestInfo.Body);
                }
                //最后一个包
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    // A message of 1 block out of 1 is started and decoded in the same call.
                    var json = Encoding.UTF8.GetString(dicData.ToArray());
                    new ImageOpenCommandHandler(Name).Execute(json);
                }
            }
            catch (Exception ex)
            {
                // Errors in any block are logged and the call returns normally.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
