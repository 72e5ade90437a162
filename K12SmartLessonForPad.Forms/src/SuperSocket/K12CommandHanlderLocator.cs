using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    /// <summary>
    /// Finds the command handler of a command key (BaseCommandHandler.Name), for commands that come
    /// from the cloud classroom rather than from a pad's session. Only handlers that need no session
    /// (a public constructor without parameters) are found; each call gets a new handler.
    /// </summary>
    public class K12CommandHanlderLocator
    {
        private static readonly Lazy<K12CommandHanlderLocator> _instance = new Lazy<K12CommandHanlderLocator>(() => new K12CommandHanlderLocator());

        private readonly Dictionary<string, Type> _handlerTypes = new Dictionary<string, Type>();

        public static K12CommandHanlderLocator Instance => _instance.Value;

        private K12CommandHanlderLocator()
        {
            var types = typeof(BaseCommandHandler).Assembly.GetTypes()
                .Where(t => typeof(BaseCommandHandler).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
            foreach (var type in types)
            {
                // The key is set by the handler's constructor, so each handler is made once here.
                var handler = (BaseCommandHandler)Activator.CreateInstance(type);
                if (handler.Name != null && !_handlerTypes.ContainsKey(handler.Name))
                {
                    _handlerTypes.Add(handler.Name, type);
                }
            }
        }

        /// <summary>
        /// A new handler of the key, or null when no handler has that key.
        /// </summary>
        public BaseCommandHandler GetCommandHandler(string key)
        {
            Type type;
            if (key == null || !_handlerTypes.TryGetValue(key, out type))
            {
                return null;
            }
            return (BaseCommandHandler)Activator.CreateInstance(type);
        }
    }
}
