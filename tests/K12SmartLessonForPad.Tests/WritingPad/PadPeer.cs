using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace K12SmartLessonForPad.Tests.WritingPad
{
    /// <summary>
    /// Plays the pads on the loopback link of a device stand-in (stubs/padlink): sends their events
    /// as lines and reads the lines of what the program sent them.
    /// </summary>
    public sealed class PadPeer : IDisposable
    {
        readonly TcpClient client = new TcpClient();
        readonly StreamReader reader;
        readonly StreamWriter writer;

        public PadPeer(int port)
        {
            var deadline = DateTime.Now.AddSeconds(10);
            while (!client.Connected)
            {
                try { client.Connect(IPAddress.Loopback, port); }
                catch (SocketException) when (DateTime.Now < deadline) { Thread.Sleep(100); }
            }
            client.ReceiveTimeout = 10000;
            reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Opens the USB pads' access point on this port: the pad manager is one for the process and
        /// may have opened it on another port for an earlier test.
        /// </summary>
        public static void OpenAccessPoint(int port)
        {
            Environment.SetEnvironmentVariable("USBAP_PORT", port.ToString());
            K12TelmeNiaWritingPad.WritePadManager.Instance.DisconnectAP();
            K12TelmeNiaWritingPad.WritePadManager.Instance.ConnectAP();
        }

        public void Send(params string[] lines)
        {
            foreach (var line in lines)
                writer.WriteLine(line);
        }

        /// <summary>Lines the program sent to the pad with this mac (or to all pads), up to the first that starts with text.</summary>
        public string Expect(string mac, string text)
        {
            while (true)
            {
                string line;
                try { line = reader.ReadLine(); }
                catch (IOException) { line = null; }
                Assert.True(line != null, $"no \"{mac} {text}\" came to the pads");
                if (line.StartsWith(mac + " " + text) || line.StartsWith("* " + text))
                    return line;
            }
        }

        public static T Wait<T>(TaskCompletionSource<T> source, string what)
        {
            Assert.True(source.Task.Wait(10000), what);
            return source.Task.Result;
        }

        public void Dispose() => client.Close();
    }
}
