// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: a TCP server that
// accepts connections on the configured port, frames each one with its receive filter and runs
// the command whose Name equals the request key, with the command's filter attributes around it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Config;
using SuperSocket.SocketBase.Logging;
using SuperSocket.SocketBase.Metadata;
using SuperSocket.SocketBase.Protocol;

[assembly: InternalsVisibleTo("SuperSocket.SocketEngine")]

namespace SuperSocket.SocketBase
{
    /// <summary>
    /// A server as the bootstrap holds it.
    /// </summary>
    public interface IWorkItem
    {
        string Name { get; }
        ServerState State { get; }
        bool Start();
        void Stop();
    }

    public abstract class AppServer<TAppSession, TRequestInfo> : IWorkItem, IServerSetup
        where TAppSession : AppSession<TAppSession, TRequestInfo>, new()
        where TRequestInfo : BinaryRequestInfo
    {
        private readonly IReceiveFilterFactory<TRequestInfo> _receiveFilterFactory;
        private readonly ConcurrentDictionary<string, TAppSession> _sessions = new ConcurrentDictionary<string, TAppSession>();
        private readonly object _stateLock = new object();
        private Dictionary<string, CommandBase<TAppSession, TRequestInfo>> _commands;
        private TcpListener _listener;

        protected AppServer(IReceiveFilterFactory<TRequestInfo> receiveFilterFactory)
        {
            _receiveFilterFactory = receiveFilterFactory;
        }

        public string Name => Config.Name;
        public ServerConfig Config { get; private set; }
        public ServerState State { get; private set; }
        internal ILog Logger { get; private set; }

        public event Action<TAppSession> NewSessionConnected;
        public event Action<TAppSession, CloseReason> SessionClosed;

        /// <summary>
        /// Takes the configuration and one instance of every command class in this server type's
        /// assembly.
        /// </summary>
        void IServerSetup.Setup(ServerConfig config)
        {
            Config = config;
            Logger = new Log4NetLogFactory().GetLog(config.Name);
            _commands = GetType().Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(CommandBase<TAppSession, TRequestInfo>).IsAssignableFrom(t))
                .Select(t => (CommandBase<TAppSession, TRequestInfo>)Activator.CreateInstance(t))
                .ToDictionary(c => c.Name);
        }

        /// <summary>
        /// Listens on Config.Port on every address; false when the port cannot be taken.
        /// </summary>
        public bool Start()
        {
            TcpListener listener;
            lock (_stateLock)
            {
                if (State == ServerState.Running)
                    return true;
                State = ServerState.Starting;
                listener = new TcpListener(IPAddress.Any, Config.Port);
                try
                {
                    listener.Start();
                }
                catch (SocketException e)
                {
                    Logger.Error("Server " + Name + " cannot listen on port " + Config.Port, e);
                    State = ServerState.NotStarted;
                    return false;
                }
                _listener = listener;
                State = ServerState.Running;
            }
            new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = Name + " accept" }.Start();
            return true;
        }

        private void AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = listener.AcceptSocket();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    if (_listener != listener)
                        return;
                    Logger.Error("Server " + Name + ": accept failed", e);
                    continue;
                }
                var session = new TAppSession();
                session.Initialize(this, socket);
                _sessions[session.SessionID] = session;
                var filter = _receiveFilterFactory.CreateFilter();
                new Thread(() => session.Run(filter)) { IsBackground = true, Name = Name + " session" }.Start();
            }
        }

        /// <summary>
        /// Stops listening and closes every session with ServerClosing.
        /// </summary>
        public virtual void Stop()
        {
            TcpListener listener;
            lock (_stateLock)
            {
                if (State != ServerState.Running)
                    return;
                listener = _listener;
                _listener = null;
                State = ServerState.NotStarted;
            }
            listener.Stop();
            foreach (var session in _sessions.Values)
                session.Close(CloseReason.ServerClosing);
        }

        /// <summary>
        /// Runs the command named by the request key: each filter's OnCommandExecuting (a filter
        /// that sets Cancel stops there), the command, then each filter's OnCommandExecuted.
        /// </summary>
        protected virtual void ExecuteCommand(TAppSession session, TRequestInfo requestInfo)
        {
            CommandBase<TAppSession, TRequestInfo> command;
            if (!_commands.TryGetValue(requestInfo.Key, out command))
            {
                session.InternalHandleUnknownRequest(requestInfo);
                return;
            }
            var filters = (CommandFilterAttribute[])command.GetType().GetCustomAttributes(typeof(CommandFilterAttribute), true);
            var context = new CommandExecutingContext { Session = session, CurrentCommand = command };
            foreach (var filter in filters)
            {
                filter.OnCommandExecuting(context);
                if (context.Cancel)
                    return;
            }
            command.ExecuteCommand(session, requestInfo);
            foreach (var filter in filters)
                filter.OnCommandExecuted(context);
        }

        internal void ExecuteRequest(TAppSession session, TRequestInfo requestInfo)
        {
            try
            {
                ExecuteCommand(session, requestInfo);
            }
            catch (Exception e)
            {
                session.InternalHandleException(e);
            }
        }

        internal void OnNewSessionConnected(TAppSession session)
        {
            NewSessionConnected?.Invoke(session);
        }

        internal void OnSessionClosed(TAppSession session, CloseReason reason)
        {
            TAppSession removed;
            _sessions.TryRemove(session.SessionID, out removed);
            SessionClosed?.Invoke(session, reason);
        }
    }
}
