/*
 * Reassembles multi-block student data separately for each session. A ConcurrentDictionary keyed
 * by SessionID holds each partial buffer, so blocks from different sessions can interleave. Block
 * 1 replaces that session's buffer and later blocks append to it. The last block removes the entry
 * and passes the decoded UTF-8 JSON to ReceiveStudentCommandHandler.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 图像文件打开命令
    /// </summary>
    [LoggedInValidationFilter]
    [LogTimeCommandFilter]
    public class ReceiveStudentCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        List<byte> dicData;
        /// <summary>
        /// An entry lives from block 1 until the last block. For example, with 3 blocks, calls 1
        /// and 2 leave it in place and call 3 removes it.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<byte>> sessionData = new ConcurrentDictionary<string, List<byte>>();
        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // SuperSocket routes requests with this key to this command.
                return "03";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                List<byte> data;
                if (requestInfo.CurrentBlockNo == 1)
                {
                    data = new List<byte>();
                    // Assigning by key replaces any leftover buffer from an earlier unfinished
                    // message on this session.
                    sessionData[session.SessionID] = data;
                    data.AddRange(requestInfo.Body);
                }
                else
                {
                    // The indexer throws KeyNotFoundException if no block 1 was stored for this
                    // session; the catch below logs it.
                    data = sessionData[session.SessionID];
                    data.AddRange(requestInfo.Body);
                }
                //最后一个包
                if (requestInfo.CurrentBlockNo == requestInfo.TotalBlockCount)
                {
                    List<byte> removed;
                    // The entry is removed before decoding and handling, so a failure there leaves
                    // no buffer behind.
                    sessionData.TryRemove(session.SessionID, out removed);
                    var json = Encoding.UTF8.GetString(data.ToArray());
                    new ReceiveStudentCommandHandler(Name).Execute(json);
                }
            }
            catch (Exception ex)
            {
                // Any block's failure is logged and the call returns.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
