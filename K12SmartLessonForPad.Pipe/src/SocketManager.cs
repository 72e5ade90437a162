/*
 * Base for socket peers that exchange UTF-8 text messages, each terminated by SpliteChar. Send
 * appends the separator. A subclass's Start connects clientSocket and sets IsConnect, and
 * ReceiveData then begins a receive loop. In that loop ReceiveCallback decodes, reassembles and
 * delivers whole messages and starts the next receive. Send failures and socket errors both go to
 * OnDisconnect.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace K12SmartLessonForPad.Pipe
{
    public abstract class SocketManager
    {
        public bool IsConnect { get; protected set; }
        protected const string HeartBeat = "[OK]";

        public const char SpliteChar = '☉';

        public event Action<string> OnReceiveMessageEvent;
        byte[] MsgBuffer = new byte[1024 * 4];
        /// <summary>
        /// Keeps a character cut at the end of a read, and the text after the last SpliteChar,
        /// for the next read.
        /// </summary>
        readonly Decoder decoder = Encoding.UTF8.GetDecoder();
        string pending = string.Empty;
        protected Socket clientSocket;

        protected int TimeoutCount = 0;
        protected DateTime sendHeartBeatTime = DateTime.Now;

        public void Send(string data)
        {
            try
            {
                // Sending while disconnected drops the message without error.
                if (clientSocket != null && IsConnect)
                {
                    sendHeartBeatTime = DateTime.Now;
                    data += SpliteChar;
                    clientSocket.Send(Encoding.UTF8.GetBytes(data));
                }
            }
            catch (Exception ex)
            {
                IsConnect = false;
                OnDisconnect();
            }
        }

        /// <summary>
        /// Needs a connected clientSocket; call it once, since each callback starts the next
        /// receive.
        /// </summary>
        public void ReceiveData()
        {
            clientSocket.BeginReceive(MsgBuffer, 0, MsgBuffer.Length, SocketFlags.None, ReceiveCallback, null);
        }

        //由异步开始接收的回调函数来处理
        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                int received = clientSocket.EndReceive(ar);

                // A zero-byte read means the peer closed; the loop then stops because no new
                // receive is started.
                if (received > 0)
                {
                    byte[] data = new byte[received];

                    Array.Copy(MsgBuffer, 0, data, 0, received);
                    TimeoutCount = 0;

                    // A 4096-byte read can end mid-message or mid-character; only whole messages are
                    // delivered, and the rest waits for the next read.
                    var chars = new char[decoder.GetCharCount(data, 0, received)];
                    decoder.GetChars(data, 0, received, chars, 0);
                    var str = pending + new string(chars);
                    var reqDatas = str.Split(SpliteChar);
                    // The piece after the last separator is kept, possibly empty. For example,
                    // with pending "" a read of "a☉b" delivers "a" and keeps "b"; a next read of
                    // "c☉" delivers "bc" and keeps "".
                    pending = reqDatas[reqDatas.Length - 1];
                    Console.WriteLine(str);
                    foreach (var reqData in reqDatas.Take(reqDatas.Length - 1))
                    {
                        // Blank pieces are dropped, and so is any piece that contains the
                        // heartbeat text anywhere.
                        if (!string.IsNullOrWhiteSpace(reqData) && !reqData.Contains(HeartBeat) &&
                            OnReceiveMessageEvent != null)
                        {
                            OnReceiveMessageEvent.Invoke(reqData);
                        }
                    }

                    clientSocket.BeginReceive(MsgBuffer, 0, MsgBuffer.Length, SocketFlags.None, ReceiveCallback, null);
                }
                
            }
            catch (SocketException sex)
            {
                OnDisconnect();
            }
        }

        public abstract void Start();

        /// <summary>
        /// Raised by OnDisconnect; being protected, only subclasses can subscribe.
        /// </summary>
        protected event Action OnDisconnectEvent;

        protected virtual void OnDisconnect()
        {
            if (OnDisconnectEvent != null)
                OnDisconnectEvent();
        }
    }
}
