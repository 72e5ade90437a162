/*
 * Accepts one client on a named pipe and raises OnReceiveMessage for each text line it reads.
 * Start returns at once, before any client connects. A background task waits for the client, then
 * starts a second task that loops in ListenMessage until the pipe drops.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;

namespace K12SmartLessonForPad.Pipe
{
    public class NamedPipeServer
    {
        private NamedPipeServerStream pipeServer
;
        private StreamWriter writer;
        StreamReader reader;

        public event Action<string> OnReceiveMessage;

        public void Start(string pipeName)
        {
            // The instance limit of 1 lets only one server instance exist under this pipe name.
            pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1);

            try
            {
                Task.Factory.StartNew(() =>
                {
                    pipeServer.WaitForConnection();
                    pipeServer.ReadMode = PipeTransmissionMode.Byte;
                    writer = new StreamWriter(pipeServer);
                    reader = new StreamReader(pipeServer);
                    Task.Factory.StartNew(() => ListenMessage());
                });
            }
            catch (IOException e)
            {
                throw e;
            }
        }

        void ListenMessage()
        {
            while (pipeServer != null && pipeServer.IsConnected)
            { 
                var str = reader.ReadLine();
                // A null line (end of stream) or an empty line ends the loop for good.
                if (string.IsNullOrEmpty(str))
                    return;

                // Runs on the listener task, not on the thread that called Start.
                OnReceiveMessage.Invoke(str);
            }
        }

        public void Close()
        {
            try
            {
                if (pipeServer != null)
                    pipeServer.Close();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
