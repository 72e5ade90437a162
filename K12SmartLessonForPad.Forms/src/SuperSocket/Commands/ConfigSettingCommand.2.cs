/*
 * Handles requests keyed "72": under a lock, the body is decoded as UTF-8 and run through a new
 * ConfigSettingCommandHandler, and errors are logged.
 */
using K12AdapterLibrary.Forms;
using K12AdapterLibrary.Utility;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Net.Sockets;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    public class ConfigSettingCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "72";
            }
        }

        /// <summary>
        /// This lock object belongs to the command instance, so calls to ExecuteCommand on the same
        /// command object wait for one another.
        /// </summary>
        private readonly object _syncObject = new object();

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The handler runs inside the lock, so a second settings request waits until the
                // first handler returns, and a slow or blocked handler holds up every later one.
                lock (_syncObject)
                {
                    var str = Encoding.UTF8.GetString(requestInfo.Body);
                    ConfigSettingCommandHandler configSetting = new ConfigSettingCommandHandler(Name);
                    configSetting.Execute(str);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
