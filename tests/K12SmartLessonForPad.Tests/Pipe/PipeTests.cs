using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using K12SmartLessonForPad.Pipe;
using Xunit;

namespace K12SmartLessonForPad.Tests.Pipe
{
    public class PipeTests
    {
        [Fact]
        public void NamedPipeServerReceivesWhatTheClientSends()
        {
            var name = "k12pipe" + Guid.NewGuid().ToString("N");
            var server = new NamedPipeServer();
            var received = new BlockingCollection<string>();
            server.OnReceiveMessage += received.Add;
            server.Start(name);
            var client = new NamedPipeClient();
            try
            {
                Assert.True(client.Start(name));
                client.SendMessage("open:1");
                client.SendMessage("page:2");
                Assert.True(received.TryTake(out var first, 5000));
                Assert.True(received.TryTake(out var second, 5000));
                Assert.Equal(new[] { "open:1", "page:2" }, new[] { first, second });
            }
            finally
            {
                client.Close();
                server.Close();
            }
        }

        class TestSocketManager : SocketManager
        {
            readonly int port;
            public TestSocketManager(int port) { this.port = port; }
            public override void Start()
            {
                clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                clientSocket.Connect(IPAddress.Loopback, port);
                IsConnect = true;
                ReceiveData();
            }
        }

        [Fact]
        public void SocketManagerSplitsMessagesAndDropsHeartbeats()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var manager = new TestSocketManager(((IPEndPoint)listener.LocalEndpoint).Port);
            var received = new BlockingCollection<string>();
            manager.OnReceiveMessageEvent += received.Add;
            manager.Start();
            using (var peer = listener.AcceptSocket())
            {
                manager.Send("hello");
                var buffer = new byte[64];
                var n = peer.Receive(buffer);
                Assert.Equal("hello" + SocketManager.SpliteChar, Encoding.UTF8.GetString(buffer, 0, n));

                peer.Send(Encoding.UTF8.GetBytes("{\"cmd\":1}☉[OK]☉{\"cmd\":2}☉"));
                Assert.True(received.TryTake(out var first, 5000));
                Assert.True(received.TryTake(out var second, 5000));
                Assert.Equal(new[] { "{\"cmd\":1}", "{\"cmd\":2}" }, new[] { first, second });
                Assert.False(received.TryTake(out _, 500));

                // A message cut in two reads, inside a character, comes out whole once.
                var bytes = Encoding.UTF8.GetBytes("{\"name\":\"王\"}☉");
                peer.Send(bytes, 0, 10, SocketFlags.None);
                Thread.Sleep(300);
                peer.Send(bytes, 10, bytes.Length - 10, SocketFlags.None);
                Assert.True(received.TryTake(out var whole, 5000));
                Assert.Equal("{\"name\":\"王\"}", whole);
                Assert.False(received.TryTake(out _, 500));
            }
            listener.Stop();
        }
    }
}
