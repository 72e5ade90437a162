// Stand-in for the cloud classroom's WebSocket server (a host that commands the classrooms joined
// to one cloud lesson), written from the teacher app's WebSocketManager. It listens on loopback only.
// A classroom connects to ws://<address>?id=<room id> and sends envelopes {cmd, data, classKey}
// whose data is a JSON text. cmd 2 (the classroom's info) is its room login: the others in the room
// get cmd 3 (status changed, isConnect true) built from it, and it gets a cmd 3 for each classroom
// already there; when it leaves, the others get cmd 3 with isConnect false. Every other envelope is
// relayed as it came to the other classrooms of the room (only to the one whose key is classKey,
// when classKey is given).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace K12CloudClassroom.StandIn
{
    public class CloudRoomServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly List<Classroom> _classrooms = new List<Classroom>();

        /// <summary>Each text received, once relayed: the room id, the sender's key and the envelope as sent.</summary>
        public event Action<string, string, string> MessageReceived;

        public CloudRoomServer(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_classrooms)
                _classrooms.ForEach(p => p.Client.Close());
        }

        private class Classroom
        {
            public TcpClient Client;
            public Stream Stream;
            public string Room;
            public JObject Info;

            public string Key => Info == null ? null : (string)Info["regionId"] + (string)Info["schoolId"] + (string)Info["classId"];

            public void Send(byte opcode, byte[] payload)
            {
                var header = new List<byte> { (byte)(0x80 | opcode) };
                if (payload.Length < 126)
                    header.Add((byte)payload.Length);
                else if (payload.Length <= ushort.MaxValue)
                    header.AddRange(new byte[] { 126, (byte)(payload.Length >> 8), (byte)payload.Length });
                else
                    header.AddRange(new byte[] { 127 }.Concat(BitConverter.GetBytes((long)payload.Length).Reverse()));
                lock (this)
                {
                    try
                    {
                        Stream.Write(header.ToArray(), 0, header.Count);
                        Stream.Write(payload, 0, payload.Length);
                    }
                    catch (Exception)
                    {
                        Client.Close();
                    }
                }
            }

            public void Send(int cmd, string data) => Send(1, Encoding.UTF8.GetBytes(new JObject { ["cmd"] = cmd, ["data"] = data }.ToString(Newtonsoft.Json.Formatting.None)));
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var classroom = new Classroom { Client = client, Stream = client.GetStream() };
            try
            {
                if (!Handshake(classroom))
                    return;
                lock (_classrooms)
                    _classrooms.Add(classroom);
                string text;
                while ((text = ReadText(classroom)) != null)
                {
                    Relay(classroom, JObject.Parse(text));
                    MessageReceived?.Invoke(classroom.Room, classroom.Key, text);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is Newtonsoft.Json.JsonException)
            {
            }
            finally
            {
                client.Close();
                bool wasThere;
                lock (_classrooms)
                    wasThere = _classrooms.Remove(classroom);
                if (wasThere && classroom.Info != null)
                    Others(classroom).ForEach(p => p.Send(3, Status(classroom.Info, false)));
            }
        }

        private List<Classroom> Others(Classroom classroom)
        {
            lock (_classrooms)
                return _classrooms.Where(p => p != classroom && p.Room == classroom.Room && p.Info != null).ToList();
        }

        private static string Status(JObject info, bool isConnect)
        {
            return new JObject
            {
                ["isConnect"] = isConnect,
                ["roomKey"] = (string)info["regionId"] + (string)info["schoolId"] + (string)info["classId"],
                ["schoolName"] = info["schoolName"],
                ["className"] = info["className"],
                ["isMain"] = info["isMain"],
                ["subjectName"] = info["subject"],
                ["roomName"] = info["roomName"],
                ["roomId"] = (string)info["roomId"],
                ["deviceMode"] = info["deviceMode"],
                ["teacherName"] = info["teacherName"],
            }.ToString(Newtonsoft.Json.Formatting.None);
        }

        private void Relay(Classroom from, JObject envelope)
        {
            int cmd = (int)envelope["cmd"];
            string data = (string)envelope["data"];
            if (cmd == 2)
            {
                // Read and set under one lock, so two classrooms logging in at once see each other.
                List<Classroom> others;
                lock (_classrooms)
                {
                    others = Others(from);
                    from.Info = JObject.Parse(data);
                }
                others.ForEach(p => p.Send(3, Status(from.Info, true)));
                others.ForEach(p => from.Send(3, Status(p.Info, true)));
                return;
            }
            string classKey = (string)envelope["classKey"];
            foreach (var to in Others(from).Where(p => string.IsNullOrEmpty(classKey) || p.Key == classKey))
                to.Send(cmd, data);
        }

        private static bool Handshake(Classroom classroom)
        {
            var request = new StringBuilder();
            while (!request.ToString().EndsWith("\r\n\r\n"))
            {
                int b = classroom.Stream.ReadByte();
                if (b < 0 || request.Length > 8192)
                    return false;
                request.Append((char)b);
            }
            var key = Regex.Match(request.ToString(), @"^Sec-WebSocket-Key:\s*(\S+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            if (!key.Success)
                return false;
            classroom.Room = Regex.Match(request.ToString(), @"^GET \S*[?&]id=([^&\s]*)").Groups[1].Value;
            string accept;
            using (var sha1 = SHA1.Create())
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key.Groups[1].Value + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            var response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            classroom.Stream.Write(response, 0, response.Length);
            return true;
        }

        private static byte[] Read(Stream stream, long count)
        {
            var data = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = stream.Read(data, read, (int)count - read);
                if (n == 0)
                    throw new EndOfStreamException();
            }
            return data;
        }

        /// <summary>The next text message (frames joined), or null when the classroom closes.</summary>
        private static string ReadText(Classroom classroom)
        {
            var message = new List<byte>();
            while (true)
            {
                var head = Read(classroom.Stream, 2);
                int opcode = head[0] & 0x0F;
                long length = head[1] & 0x7F;
                if (length == 126)
                    length = Read(classroom.Stream, 2).Aggregate(0L, (a, b) => a << 8 | b);
                else if (length == 127)
                    length = Read(classroom.Stream, 8).Aggregate(0L, (a, b) => a << 8 | b);
                var mask = (head[1] & 0x80) != 0 ? Read(classroom.Stream, 4) : new byte[4];
                var payload = Read(classroom.Stream, length);
                for (int i = 0; i < payload.Length; i++)
                    payload[i] ^= mask[i % 4];
                if (opcode == 8)
                {
                    classroom.Send(8, payload);
                    return null;
                }
                if (opcode == 9)
                    classroom.Send(10, payload);
                if (opcode == 0 || opcode == 1)
                {
                    message.AddRange(payload);
                    if ((head[0] & 0x80) != 0)
                        return Encoding.UTF8.GetString(message.ToArray());
                }
            }
        }
    }
}
