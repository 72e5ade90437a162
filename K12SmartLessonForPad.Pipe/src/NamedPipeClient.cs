/*
 * Connects to a named pipe on the local machine and writes newline-terminated text lines to it.
 * Start must succeed before SendMessage writes anything, and Close releases the pipe.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;

namespace K12SmartLessonForPad.Pipe
{
    public class NamedPipeClient
    {
        private NamedPipeClientStream pipeClient;
        private StreamWriter writer;
       
        public bool Start(string pipeName)
        {
            try
            {
                pipeClient = new NamedPipeClientStream(
                    ".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous, TokenImpersonationLevel.None);
                // Blocks for up to 3000 ms; a timeout or any other failure makes Start return
                // false.
                pipeClient.Connect(3000);
                writer = new StreamWriter(pipeClient);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public void SendMessage(string str)
        {
            try
            {
                if (pipeClient == null || !pipeClient.IsConnected)
                    return;

                // Each message ends in a newline, which is how NamedPipeServer separates messages.
                writer.WriteLine(str);
                writer.Flush();
            }
            catch (Exception ex)
            {
                // Closing here makes IsConnected false, so later sends return early.
                pipeClient.Close();
            }
        }

        public void Close()
        {
            try
            {
                if(pipeClient != null)
                    pipeClient.Close();
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}
