/*
 * Handles requests keyed "71" by decoding the body as UTF-8 text and passing it to a fresh
 * ActivateCommandHandler; any exception from decoding or the handler is logged and goes no
 * further.
 */
using K12AdapterLibrary.Forms;
using K12AdapterLibrary.Utility;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Forms;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.Facades.TotalControlPlugin;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonIClicker.Web.Utility.Document;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    public class ActivateCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// SuperSocket picks this command when a request's key matches this Name, and the handler
        /// receives the same Name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "71";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Invalid UTF-8 bytes become replacement characters instead of failing, and an
                // empty body gives an empty string.
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                ActivateCommandHandler activateCommandHandler = new ActivateCommandHandler(Name);
                activateCommandHandler.Execute(str);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }

        }
    }
}
