using System;
using System.Net;
using System.Net.Sockets;

namespace K12SmartLessonForPad.Forms.Instantaneous.Exhibition
{
    /// <summary>
    /// Receives datagrams on one endpoint with asynchronous socket calls. BeginReceiveData is raised
    /// for the first datagram after Start; every datagram then goes to OnRaiseDataReceived.
    /// </summary>
    public abstract class AsyncSocketUDPServer
    {
        private readonly IPEndPoint _localEndPoint;
        private Socket _socket;
        private bool _isRunning;
        private bool _isFirst;

        public event EventHandler<AsyncSocketUDPEventArgs> BeginReceiveData;

        protected AsyncSocketUDPServer(IPEndPoint localEndPoint)
        {
            _localEndPoint = localEndPoint;
        }

        public void Start()
        {
            if (_isRunning) return;
            _socket = new Socket(_localEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _socket.Bind(_localEndPoint);
            _isRunning = true;
            _isFirst = true;
            Receive(new AsyncSocketUDPState { CurrentSocket = _socket });
        }

        public void Stop()
        {
            if (!_isRunning) return;
            _isRunning = false;
            _socket.Close();
        }

        private void Receive(AsyncSocketUDPState state)
        {
            state.RemoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
            state.CurrentSocket.BeginReceiveFrom(state.ReceiveBuffer, 0, state.ReceiveBuffer.Length, SocketFlags.None, ref state.RemoteEndPoint, ReceiveCallback, state);
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            var state = (AsyncSocketUDPState)ar.AsyncState;
            try
            {
                state.CurrentSocket.EndReceiveFrom(ar, ref state.RemoteEndPoint);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
                if (_isRunning && state.CurrentSocket == _socket) Receive(state);
                return;
            }
            if (!_isRunning || state.CurrentSocket != _socket) return;
            if (_isFirst)
            {
                _isFirst = false;
                BeginReceiveData?.Invoke(this, new AsyncSocketUDPEventArgs(state));
            }
            OnRaiseDataReceived(state);
            // The next datagram goes into a new buffer, so the one just handed on stays whole.
            Receive(new AsyncSocketUDPState { CurrentSocket = state.CurrentSocket });
        }

        protected abstract void OnRaiseDataReceived(AsyncSocketUDPState state);
    }
}
