/*
 * Template for handlers that broadcast to every client. Handle deserializes with GetData, builds
 * bytes with HandleMessage, sends them to all clients, then calls EndHandle and finally
 * PublishHistoryPackage with the kids that received the package.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using System;
using System.Collections.Generic;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public abstract class BaseHistoryRecordCommandHandler<T> : BaseCommandHandler where T : class
    {
        public BaseHistoryRecordCommandHandler(string name)
            : base(name)
        {
        }

        public virtual T GetData(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }

        public virtual void EndHandle(T data)
        {

        }

        /// <summary>
        /// successKids is the list returned by SendMessageAllClient for this package.
        /// </summary>
        public abstract void PublishHistoryPackage(T model, byte[] package, List<string> successKids);

        public abstract byte[] HandleMessage(T model);

        public override void Handle(string json)
        {
            try
            {
                var data = GetData(json);
                var package = HandleMessage(data);
                // A null package means nothing is sent, and EndHandle and PublishHistoryPackage
                // are skipped.
                if (package == null)
                    return;
                var successKids = K12SessionFactory.SendMessageAllClient(package);
                EndHandle(data);
                PublishHistoryPackage(data, package, successKids);
            }
            catch (Exception er)
            {
                // An exception in any step is logged with the command name and not rethrown, so
                // the steps after it do not run.
                LoggerManager.LogInstance.Error($"Command:{this.Name}.Exception", er);
            }
        }
    }
}
