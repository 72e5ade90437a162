// Stand-in for the clicker base station (a USB HID device): the clickers' side. The base listens on
// 127.0.0.1 at the port of the appSetting AnswerAdapterDevicePort (default 17501) and takes one line
// per clicker event; each becomes the frame a clicker sends through the base, and the line is answered
// "ok" or "error <reason>". A clicker is 6 characters (its address as text, as the project's roster
// reads it from a serial's characters after the seventh) or 12 hex digits.
//   signin CLICKER [STUDENTNO]     the clicker signs in (with the student number it holds)
//   heartbeat CLICKER              the clicker's heartbeat
//   wakeup CLICKER                 the clicker is woken
//   battery CLICKER                the clicker reports its battery
//   answer CLICKER ANSWER...       answers to the question on the clickers, one per question in order
//   grade CLICKER STUDENTNO MARK...  marks for a student's work while the clickers grade (GDDL)
//   garbled <one of the above>     the same frame damaged on the air (its CRC no longer fits)
// An answer is letters A-H for a choice, Y or N for true/false, a score (0, 4.5, ...) or Y/N for a
// scored question, and - for none.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace K12BaseStation.StandIn
{
    public partial class BaseStationStream
    {
        public const int DefaultPort = 17501;

        private TcpListener listener;

        private void StartListening()
        {
            int port;
            if (!int.TryParse(ConfigurationManager.AppSettings["AnswerAdapterDevicePort"], out port))
                port = DefaultPort;
            try
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("base station stand-in: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                listener = null;
                return;
            }
            new Thread(Accept) { IsBackground = true, Name = "base station stand-in" }.Start();
        }

        private void StopListening()
        {
            listener?.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length == 0)
                            continue;
                        string error;
                        lock (state)
                            error = Deliver(words, false);
                        writer.WriteLine(error == null ? "ok" : "error " + error);
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Sends the frame of one event line to the PC; the reason it cannot, or null.
        /// </summary>
        private string Deliver(string[] words, bool garbled)
        {
            string verb = words[0].ToLowerInvariant();
            if (verb == "garbled")
                return words.Length > 1 ? Deliver(words.Skip(1).ToArray(), true) : "garbled needs an event";
            if (words.Length < 2)
                return "usage: signin|heartbeat|wakeup|battery|answer|grade CLICKER ...";
            var clicker = ParseAddress(words[1]);
            if (clicker == null)
                return "a clicker is 6 characters or 12 hex digits: " + words[1];
            string key = Hex(clicker);
            if (!clickers.ContainsKey(key))
                clickers[key] = "";
            var rest = words.Skip(2).ToArray();
            switch (verb)
            {
                case "signin":
                    if (rest.Length > 0)
                    {
                        if (rest[0].Length > 6)
                            return "a student number has up to 6 characters";
                        clickers[key] = rest[0];
                    }
                    // The serial: seven characters, then the address as text.
                    var serial = Encoding.ASCII.GetBytes("CLICKER" + new string(clicker.Select(b => b >= 0x20 && b < 0x7F ? (char)b : '?').ToArray()));
                    Send(clicker, new[] { CNSG }.Concat(serial).Concat(Field(clickers[key], 6)).ToArray(), true, garbled);
                    return null;
                case "heartbeat":
                    Send(clicker, new byte[] { HEBA, 0 }, true, garbled);
                    return null;
                case "wakeup":
                    Send(clicker, new[] { WCMD }, true, garbled);
                    return null;
                case "battery":
                    Send(clicker, new[] { DVOL }, true, garbled);
                    return null;
                case "answer":
                    return Answer(clicker, rest, false, garbled);
                case "grade":
                    return Answer(clicker, rest, true, garbled);
            }
            return "unknown event " + words[0];
        }

        /// <summary>
        /// A single question (EXDL) is answered with one SDEX byte; a work (WKDL) with SDWK pages of 36
        /// answers; a grading (GDDL) with SDGD pages, the first holding the graded student's number
        /// and 30 marks, the others 36. Questions left unanswered are sent as none.
        /// </summary>
        private string Answer(byte[] clicker, string[] words, bool grading, bool garbled)
        {
            if (question == null)
                return "no question is on the clickers";
            if ((question[0] == GDDL) != grading)
                return grading ? "the clickers are answering: answer CLICKER ANSWER..." : "the clickers are grading: grade CLICKER STUDENTNO MARK...";
            string graded = null;
            if (grading)
            {
                if (words.Length == 0 || words[0].Length > 6)
                    return "grade needs the graded student's number (up to 6 characters)";
                graded = words[0];
                words = words.Skip(1).ToArray();
            }
            var types = question[0] == EXDL ? new List<int> { question[1] } : QuestionTypes();
            if (words.Length == 0 || words.Length > types.Count)
                return "give 1 to " + types.Count + " answers";
            var answers = new byte[types.Count];
            for (int i = 0; i < words.Length; i++)
            {
                if (!Encode(words[i], types[i], out answers[i]))
                    return "cannot read " + words[i] + " for question " + (i + 1) + " (type " + types[i] + ")";
            }
            if (question[0] == EXDL)
            {
                Send(clicker, new[] { SDEX, answers[0] }, true, garbled);
                return null;
            }
            int first = grading ? 30 : 36;
            int pages = answers.Length <= first ? 1 : 1 + (answers.Length - first + 35) / 36;
            for (int page = 0, at = 0; page < pages; page++)
            {
                int take = page == 0 ? first : 36;
                // Id, course, the work's name (3 bytes), question count, pages and page, [student], answers.
                var data = new List<byte> { grading ? SDGD : SDWK };
                data.AddRange(question.Skip(1).Take(5));
                data.Add((byte)(pages << 4 | page));
                if (grading && page == 0)
                    data.AddRange(Field(graded, 6));
                data.AddRange(answers.Skip(at).Take(take));
                at += take;
                Send(clicker, data.ToArray(), true, garbled);
            }
            return null;
        }

        /// <summary>
        /// The question types of a work, in order: from its ranges of 3 bytes (type in the top two bits
        /// of the first, then the first and last question number).
        /// </summary>
        private List<int> QuestionTypes()
        {
            var types = new List<int>();
            for (int i = 6; i + 2 < question.Length; i += 3)
            {
                for (int number = question[i + 1]; number <= question[i + 2]; number++)
                    types.Add(question[i] >> 6);
            }
            return types;
        }

        /// <summary>
        /// One answer as the clicker sends it for a question of the type: choices as bits (A the top
        /// bit), true/false as 0x02 or 0x01, a score as its value plus one with the top bit for a half
        /// (0x7F yes, 0x7E no); 0 for none.
        /// </summary>
        private static bool Encode(string word, int type, out byte answer)
        {
            answer = 0;
            word = word.ToUpperInvariant();
            if (word == "-")
                return true;
            if (type == 2)
            {
                answer = word == "Y" ? (byte)0x02 : word == "N" ? (byte)0x01 : (byte)0;
                return answer != 0;
            }
            if (type == 3)
            {
                if (word == "Y" || word == "N")
                {
                    answer = word == "Y" ? (byte)0x7F : (byte)0x7E;
                    return true;
                }
                decimal score;
                if (!decimal.TryParse(word, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out score)
                    || score * 2 != decimal.Truncate(score * 2) || score + 1 > 0x7D)
                    return false;
                answer = (byte)((int)score + 1 | (score != decimal.Truncate(score) ? 0x80 : 0));
                return true;
            }
            foreach (char letter in word)
            {
                if (letter < 'A' || letter > 'H')
                    return false;
                answer |= (byte)(0x80 >> (letter - 'A'));
            }
            return true;
        }

        private static byte[] ParseAddress(string text)
        {
            if (text.Length == 6 && text.All(c => c >= 0x20 && c < 0x7F))
                return Encoding.ASCII.GetBytes(text);
            if (text.Length == 12 && text.All(Uri.IsHexDigit))
                return Enumerable.Range(0, 6).Select(i => Convert.ToByte(text.Substring(i * 2, 2), 16)).ToArray();
            return null;
        }
    }
}
