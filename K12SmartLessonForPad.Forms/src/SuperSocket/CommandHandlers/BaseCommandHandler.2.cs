using K12SmartLessonForPad.Forms.Manager;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 命令处理基类
    /// </summary>
    public abstract class BaseCommandHandler : ISuperSocketCommandHandler
    {
        /// <summary>
        /// 命令名称
        /// </summary>
        public string Name { get; protected set; }

        public BaseCommandHandler(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Any exception from Handle is logged under the handler name and not rethrown, so one bad
        /// packet never breaks the socket receive loop.
        /// </summary>
        public void Execute(string json)
        {
            try
            {
                LoggerManager.LogInstance.Info("CommandHandler:" + Name);
                Handle(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("CommandHandler:" + Name + ".Exception", ex);
            }
        }

        protected abstract void Handle(string json);
    }
}
