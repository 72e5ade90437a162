/*
 * Runs socket commands from JSON: Execute logs the handler name, passes the raw JSON to the
 * subclass's Handle, then forwards the same JSON through SendToServer when the cached classroom is
 * both main and attending class. Exceptions from either step are logged and not rethrown.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Data.Dto;
using System;
using DataCache = K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public abstract class BaseCommandHandler : ISuperSocketCommandHandler
    {
        public abstract void Handle(string json);

        public BaseCommandHandler(string name)
        {
            this.Name = name;
        }
        public string Name { get; protected set; }
        public void Execute(string json)
        {
            try
            {
                LoggerManager.LogInstance.Info("CommandHandler:" + this.Name);
                // If Handle throws, SendToServer is skipped for this message.
                Handle(json);
                //添加上课消息发送
                if (DataCache.CacheCloudClassroom.IsMainClassroom && DataCache.CacheCloudClassroom.IsAttendClass)
                {
                    SendToServer(json);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("CommandHandler:" + this.Name + ".Exception", ex);
            }
        }

        /// <summary>
        /// Does nothing by default, so only overriding handlers forward messages.
        /// </summary>
        protected virtual void SendToServer(string json)
        {

        }
    }
}
