// Stand-in for the cloud classroom service (hosts): the room WebSocket server and the object storage,
// both on loopback. Usage: K12CloudClassroom.StandIn.exe [room port, 5003] [storage port, 8086] [storage folder, ./oss]
// (the teacher app's defaults: ws://127.0.0.1:5003 and the OssEndpoint setting http://127.0.0.1:8086).
using System;
using System.IO;
using System.Threading;

namespace K12CloudClassroom.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int roomPort = args.Length > 0 ? int.Parse(args[0]) : 5003;
            int storePort = args.Length > 1 ? int.Parse(args[1]) : 8086;
            string folder = Path.GetFullPath(args.Length > 2 ? args[2] : "oss");
            using (var rooms = new CloudRoomServer(roomPort))
            using (var store = new ObjectStore(storePort, folder))
            {
                rooms.MessageReceived += (room, key, text) => Console.WriteLine("room " + room + ", class " + key + ": " + text);
                rooms.Start();
                store.Start();
                Console.WriteLine("cloud rooms on ws://127.0.0.1:" + rooms.Port + ", storage on http://127.0.0.1:" + storePort + " in " + folder);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
