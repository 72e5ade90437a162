using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace K12SmartLessonForPad.Pipe
{
    /// <summary>
    /// The WPS helper's client of the teacher app on this machine; the port is the program's
    /// ServerPort app setting.
    /// </summary>
    public class SocketClientManager : SocketManager
    {
        public static readonly SocketClientManager Instance = new SocketClientManager();

        private SocketClientManager() { }

        /// <summary>
        /// Connects in the background, trying again every 2 s until the server listens, since the
        /// Monitor may start the helper before the teacher app.
        /// </summary>
        public override void Start()
        {
            int port = int.Parse(ConfigurationManager.AppSettings["ServerPort"]);
            new Thread(() =>
            {
                while (!IsConnect)
                {
                    try
                    {
                        clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        clientSocket.Connect(IPAddress.Loopback, port);
                        IsConnect = true;
                        ReceiveData();
                    }
                    catch (SocketException)
                    {
                        clientSocket.Close();
                        Thread.Sleep(2000);
                    }
                }
            }) { IsBackground = true }.Start();
        }
    }
}
