// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: filters put on a
// command class run before and after that command.
using System;

namespace SuperSocket.SocketBase.Metadata
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public abstract class CommandFilterAttribute : Attribute
    {
        /// <summary>Runs before the command; setting Cancel keeps the command from running.</summary>
        public abstract void OnCommandExecuting(CommandExecutingContext commandContext);

        public abstract void OnCommandExecuted(CommandExecutingContext commandContext);
    }
}
