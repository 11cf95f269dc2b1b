// Part of the NetClientLib stand-in, shared with the simulator SDK's stand-in: one connection to a simulation engine,
// which here is the engine stand-in (stubs/SimulationEngine). Its protocol is one UTF-8 line per message: requests
// ("get NAME", "clients", "type") are answered in order, one line each; "set NAME=VALUE" lines are changes that the
// engine sends on its own.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NetClientLib
{
    internal class EngineConnection
    {
        /// <summary>
        /// The port of the engine's service (as in the net.tcp service address).
        /// </summary>
        public const int DefaultPort = 15021;

        private const int TimeoutMs = 3000;

        private readonly TcpClient client;
        private readonly StreamWriter writer;
        private readonly BlockingCollection<string> replies = new BlockingCollection<string>();

        private EngineConnection(TcpClient client)
        {
            this.client = client;
            NetworkStream stream = client.GetStream();
            writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            new Thread(() => Read(reader)) { IsBackground = true, Name = "Engine connection" }.Start();
        }

        /// <summary>
        /// Raised on the reading thread with the name and the value of each change the engine sends.
        /// </summary>
        public event Action<string, string> Changed;

        /// <summary>
        /// False once the engine has closed the connection, or it was closed here.
        /// </summary>
        public bool IsConnected => !replies.IsAddingCompleted;

        /// <summary>
        /// The connection to the engine at host:port, or null when none answers in time.
        /// </summary>
        public static EngineConnection Open(string host, int port)
        {
            TcpClient client = new TcpClient();
            try
            {
                if (client.ConnectAsync(host, port).Wait(TimeoutMs))
                {
                    return new EngineConnection(client);
                }
            }
            catch (AggregateException)
            {
                // Refused, or no such host.
            }
            client.Close();
            return null;
        }

        /// <summary>
        /// Sends one request and answers the text of the engine's reply after its first word, or null when the reply
        /// does not come or starts with another word.
        /// </summary>
        public string Ask(string request, string replyWord)
        {
            lock (writer)
            {
                try
                {
                    writer.WriteLine(request);
                    string reply;
                    return replies.TryTake(out reply, TimeoutMs) && reply.StartsWith(replyWord + " ") ? reply.Substring(replyWord.Length + 1) : null;
                }
                catch (Exception)
                {
                    // Closed meanwhile.
                    return null;
                }
            }
        }

        public void Close()
        {
            client.Close();
        }

        private void Read(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int equals = line.IndexOf('=');
                    if (line.StartsWith("set ") && equals > 4)
                    {
                        Changed?.Invoke(line.Substring(4, equals - 4), line.Substring(equals + 1));
                    }
                    else
                    {
                        replies.Add(line);
                    }
                }
            }
            catch (Exception)
            {
                // Closed here, or the connection broke.
            }
            finally
            {
                replies.CompleteAdding();
                client.Close();
            }
        }
    }
}
