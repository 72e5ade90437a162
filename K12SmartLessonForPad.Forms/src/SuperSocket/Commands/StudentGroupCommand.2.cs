/*
 * Handles requests keyed "11" by decoding the body as UTF-8 and passing it to a new
 * StudentGroupCommandHandler; LogTimeCommandFilter times each call, and exceptions are logged
 * instead of rethrown.
 */
using K12AdapterLibrary.Forms;
using K12AdapterLibrary.Utility;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.Facades.TotalControlPlugin;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Forms.ViewModels;
using K12SmartLessonForPad.Forms.Window;
using K12SmartLessonForPad.Forms.Window.MainForm;
using K12SmartLessonIClicker.Web.Utility.Document;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Logging;
using System;
using System.Net.Sockets;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class StudentGroupCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "11";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The whole payload is read from one request, and block numbers are ignored here.
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                // A new handler is made for every request from Name only, so it does not receive
                // the session.
                StudentGroupCommandHandler studentScreen = new StudentGroupCommandHandler(Name);
                studentScreen.Execute(str);
            }
            catch (Exception ex)
            {
                // Decoding errors and handler errors alike land here and go to the shared log.
                LoggerManager.LogInstance.Error("Command:" + this.Name +".Exception", ex);
            }
        }
    }

}
