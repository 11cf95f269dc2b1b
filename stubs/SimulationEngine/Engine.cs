// Stand-in for a simulation engine (a host program that is not rebuilt): it plays a SimMan 3G engine on this
// machine. It keeps a table of parameters and a client list, serves its clients on 127.0.0.1:15021 and announces
// itself over mDNS on the loopback interface. The protocol is one UTF-8 line per message: a client asks
// "get NAME" (answered "value VALUE", or "none"), "clients" ("clients A;B") or "type" ("type SimMan3G"); the engine
// sends "set NAME=VALUE" on each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SimulationEngine
{
    public class Engine : IDisposable
    {
        public const int Port = 15021;

        /// <summary>
        /// The manikin type this engine plays; ManikinTypeAsInt is its value in the wizard's ManikinNameEnum.
        /// </summary>
        public const string ManikinType = "SimMan3G";

        // The versions are within the bounds of SimLink's App.config.
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "ManikinTypeAsInt", "0" },
            { "riAppVersion", "9.0.0.0" },
            { "riAppProtocolVersion", "10.0" },
            { "isVirtualManikin", "false" }
        };

        private readonly List<StreamWriter> clientWriters = new List<StreamWriter>();
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
        private readonly MdnsResponder responder;
        private string[] clients = new string[0];

        /// <summary>
        /// Starts serving and announcing at once.
        /// </summary>
        public Engine()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "Engine" }.Start();
            responder = new MdnsResponder(this);
        }

        /// <summary>
        /// The mDNS service instance, as "computer name;1._simse._tcp.local.".
        /// </summary>
        public string InstanceName => responder.InstanceName;

        /// <summary>
        /// Takes one line of the standard input and tells what it did.
        /// </summary>
        public string Take(string line)
        {
            int equals = line.IndexOf('=');
            if (equals <= 0)
            {
                return "Not taken (NAME=VALUE or clients=A;B): " + line;
            }
            string name = line.Substring(0, equals).Trim();
            string value = line.Substring(equals + 1);
            if (name == "clients")
            {
                lock (parameters)
                {
                    clients = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                }
                return "Clients: " + string.Join(", ", clients);
            }
            lock (parameters)
            {
                parameters[name] = value;
            }
            return name + " = " + value + ", sent to " + Send("set " + name + "=" + value) + " client(s)";
        }

        /// <summary>
        /// The parameter's value, or null.
        /// </summary>
        public string Get(string name)
        {
            lock (parameters)
            {
                string value;
                return parameters.TryGetValue(name, out value) ? value : null;
            }
        }

        public void Dispose()
        {
            listener.Stop();
            responder.Dispose();
            lock (clientWriters)
            {
                foreach (StreamWriter writer in clientWriters)
                {
                    writer.BaseStream.Close();
                }
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "Engine client" }.Start();
                }
            }
            catch (Exception)
            {
                // Stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            lock (clientWriters)
            {
                clientWriters.Add(writer);
            }
            try
            {
                string request;
                while ((request = reader.ReadLine()) != null)
                {
                    string reply = Answer(request);
                    lock (writer)
                    {
                        writer.WriteLine(reply);
                    }
                }
            }
            catch (Exception)
            {
                // The client went away.
            }
            finally
            {
                lock (clientWriters)
                {
                    clientWriters.Remove(writer);
                }
                client.Close();
            }
        }

        private string Answer(string request)
        {
            if (request.StartsWith("get "))
            {
                string value = Get(request.Substring("get ".Length));
                return value == null ? "none" : "value " + value;
            }
            if (request == "clients")
            {
                lock (parameters)
                {
                    return "clients " + string.Join(";", clients);
                }
            }
            if (request == "type")
            {
                return "type " + ManikinType;
            }
            return "unknown " + request;
        }

        /// <summary>
        /// Sends the line to every client and counts those it reached.
        /// </summary>
        private int Send(string line)
        {
            int sent = 0;
            lock (clientWriters)
            {
                foreach (StreamWriter writer in clientWriters)
                {
                    try
                    {
                        lock (writer)
                        {
                            writer.WriteLine(line);
                        }
                        sent++;
                    }
                    catch (Exception)
                    {
                        // Going away.
                    }
                }
            }
            return sent;
        }
    }
}
