/*
 * Handles key "72". Under a per-instance lock, it decodes the body as UTF-8 and runs a new
 * ConfigSettingCommandHandler on it. Failures are logged under the command name.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 配置文件修改
    /// </summary>
    public class ConfigSettingCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        readonly object _syncObject = new object();
        public override string Name
        {
            get { return "72"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Only one thread at a time runs the handler through this command, so overlapping
                // configuration messages are handled one after another.
                lock (_syncObject)
                {
                    string json = Encoding.UTF8.GetString(requestInfo.Body);
                    ConfigSettingCommandHandler configSettingCommandHandler = new ConfigSettingCommandHandler();
                    configSettingCommandHandler.Execute(json);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
