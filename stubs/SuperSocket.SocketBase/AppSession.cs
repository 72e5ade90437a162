// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: one accepted TCP
// connection. It reads on its own thread, frames the bytes with the server's receive filter and
// hands each request to the server; sends are whole and one at a time. As in SuperSocket, the
// server's SessionClosed comes from that thread once its receive has ended, not from Close.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SuperSocket.SocketBase.Logging;
using SuperSocket.SocketBase.Protocol;

namespace SuperSocket.SocketBase
{
    public interface IAppSession
    {
        string SessionID { get; }
        IDictionary<object, object> Items { get; }
        ILog Logger { get; }
    }

    public abstract class AppSession<TAppSession, TRequestInfo> : IAppSession
        where TAppSession : AppSession<TAppSession, TRequestInfo>, new()
        where TRequestInfo : BinaryRequestInfo
    {
        private readonly object _sendLock = new object();
        private AppServer<TAppSession, TRequestInfo> _server;
        private Socket _socket;
        // 0 while open, then the first close reason + 1.
        private int _closed;

        public string SessionID { get; private set; }
        public IPEndPoint RemoteEndPoint { get; private set; }
        public bool Connected => _socket != null && Volatile.Read(ref _closed) == 0;
        public IDictionary<object, object> Items { get; } = new ConcurrentDictionary<object, object>();
        public ILog Logger { get; private set; }

        internal void Initialize(AppServer<TAppSession, TRequestInfo> server, Socket socket)
        {
            _server = server;
            _socket = socket;
            SessionID = Guid.NewGuid().ToString();
            RemoteEndPoint = (IPEndPoint)socket.RemoteEndPoint;
            Logger = server.Logger;
        }

        /// <summary>
        /// Runs on the session's own thread until the connection ends, then raises the server's
        /// SessionClosed once, with the first close reason, after that Close has returned.
        /// </summary>
        internal void Run(IReceiveFilter<TRequestInfo> filter)
        {
            OnSessionStarted();
            _server.OnNewSessionConnected((TAppSession)this);
            Receive(filter);
            _server.OnSessionClosed((TAppSession)this, (CloseReason)(Volatile.Read(ref _closed) - 1));
        }

        /// <summary>
        /// Reads and runs requests until the session is closed.
        /// </summary>
        private void Receive(IReceiveFilter<TRequestInfo> filter)
        {
            var buffer = new byte[8192];
            while (true)
            {
                int read;
                try
                {
                    read = _socket.Receive(buffer);
                }
                catch (SocketException)
                {
                    Close(CloseReason.SocketError);
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                if (read == 0)
                {
                    Close(CloseReason.ClientClosing);
                    return;
                }

                // One read may end inside a request or hold several of them.
                int offset = 0, length = read;
                while (length > 0 && Connected)
                {
                    TRequestInfo request;
                    int rest;
                    try
                    {
                        request = filter.Filter(buffer, offset, length, out rest);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Session " + SessionID + ": the receive filter refused the data", e);
                        Close(CloseReason.ProtocolError);
                        return;
                    }
                    offset += length - rest;
                    length = rest;
                    if (request != null)
                        _server.ExecuteRequest((TAppSession)this, request);
                }
            }
        }

        public virtual void Send(byte[] data, int offset, int length)
        {
            SendBytes(data, offset, length);
        }

        public void Send(string message)
        {
            var data = Encoding.UTF8.GetBytes(message);
            Send(data, 0, data.Length);
        }

        /// <summary>
        /// False when the session is closed or the send fails.
        /// </summary>
        public bool TrySend(byte[] data, int offset, int length)
        {
            return SendBytes(data, offset, length);
        }

        private bool SendBytes(byte[] data, int offset, int length)
        {
            if (!Connected)
                return false;
            try
            {
                lock (_sendLock)
                {
                    _socket.Send(data, offset, length, SocketFlags.None);
                }
                return true;
            }
            catch (SocketException)
            {
                Close(CloseReason.SocketError);
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes the connection; the first reason is kept for the server's SessionClosed, which
        /// the session's own thread raises when its receive ends (see Run).
        /// </summary>
        public virtual void Close(CloseReason reason)
        {
            if (Interlocked.CompareExchange(ref _closed, (int)reason + 1, 0) != 0)
                return;
            try
            {
                _socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            _socket.Close();
        }

        /// <summary>
        /// Closes the connection as the server's own doing (ServerClosing).
        /// </summary>
        public void Close()
        {
            Close(CloseReason.ServerClosing);
        }

        protected virtual void OnSessionStarted()
        {
        }

        /// <summary>
        /// Called with what a command or its filters threw; logs it and keeps the session open.
        /// </summary>
        protected virtual void HandleException(Exception e)
        {
            Logger.Error("Session " + SessionID + ": command failed", e);
        }

        /// <summary>
        /// Called for a request whose key no command has.
        /// </summary>
        protected virtual void HandleUnknownRequest(TRequestInfo requestInfo)
        {
        }

        internal void InternalHandleException(Exception e)
        {
            HandleException(e);
        }

        internal void InternalHandleUnknownRequest(TRequestInfo requestInfo)
        {
            HandleUnknownRequest(requestInfo);
        }
    }
}
