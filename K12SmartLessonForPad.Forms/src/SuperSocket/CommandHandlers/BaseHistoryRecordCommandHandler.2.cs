using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using System;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 需要记录发送记录的命令处理基类
    /// </summary>
    public abstract class BaseHistoryRecordCommandHandler<T> : BaseCommandHandler where T : class
    {
        protected K12SocketSession session;

        public BaseHistoryRecordCommandHandler(K12SocketSession session, string name) : base(name)
        {
            this.session = session;
        }

        public abstract void PublishHistoryPackage(T model, byte[] package, List<string> successKids);

        public abstract byte[] HandleMessage(T model);

        public virtual T GetData(K12SocketSession session, string json)
        {
            return (T)Newtonsoft.Json.JsonConvert.DeserializeObject(json);
        }

        public virtual void EndHandle(K12SocketSession session, T data)
        { }

        /// <summary>
        /// The order is fixed. Build the package, send it to all clients, run EndHandle, then
        /// record history with the kids that received it.
        /// </summary>
        protected override void Handle(string json)
        {
            try
            {
                var model = GetData(session, json);
                var package = HandleMessage(model);
                // A null package means "nothing to broadcast", so EndHandle and the history step
                // are skipped as well.
                if (package == null) return;
                List<string> successKids = K12SessionFactory.SendMessageAllClient(package);
                this.EndHandle(session, model);
                PublishHistoryPackage(model, package, successKids);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
