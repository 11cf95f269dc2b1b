// Stand-in for the debrief server's etcapi: the calls that SimLink's BRADATOService makes, over HTTPS on the
// loopback address. It keeps the recordings and events it was told of, and prints each request.
//   GET  /etcapi?api=706                  the streaming port, as text
//   GET  /etcapi?api=704[&videoTitle=...] starts a recording; answers {"data": "<recording name>"}
//   GET  /etcapi?api=705                  stops the recording
//   POST /etcapi?api=22                   takes an event as JSON
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace EtcApiServer
{
    public class Recording
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public bool Stopped { get; set; }
    }

    public class Server
    {
        private readonly X509Certificate2 certificate;
        private readonly int requestedPort;
        private TcpListener listener;
        private Thread acceptThread;

        /// <summary>
        /// The port that api=706 answers.
        /// </summary>
        public int StreamingPort { get; set; } = 13250;

        public List<Recording> Recordings { get; } = new List<Recording>();

        /// <summary>
        /// The JSON bodies posted to api=22, in the order they came.
        /// </summary>
        public List<string> Events { get; } = new List<string>();

        /// <summary>
        /// The port listened on; with port 0 the system picks it at Start.
        /// </summary>
        public int Port { get; private set; }

        public Server(X509Certificate2 certificate, int port)
        {
            this.certificate = certificate;
            requestedPort = port;
        }

        /// <summary>
        /// Makes a self-signed certificate for localhost with openssl, for this run only.
        /// </summary>
        public static X509Certificate2 CreateCertificate()
        {
            string folder = Path.Combine(Path.GetTempPath(), "etcapi-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string key = Path.Combine(folder, "key.pem");
                string cert = Path.Combine(folder, "cert.pem");
                string pfx = Path.Combine(folder, "cert.pfx");
                RunOpenssl($"req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=localhost -keyout \"{key}\" -out \"{cert}\"");
                // Triple-DES and SHA-1 keep the file readable by Mono, which knows no newer PKCS#12 ciphers.
                RunOpenssl($"pkcs12 -export -in \"{cert}\" -inkey \"{key}\" -out \"{pfx}\" -passout pass:etcapi -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
                return new X509Certificate2(pfx, "etcapi");
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static void RunOpenssl(string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("openssl", arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(startInfo))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("openssl " + arguments + " failed: " + error);
                }
            }
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true };
            acceptThread.Start();
        }

        public void Stop()
        {
            listener.Stop();
            acceptThread.Join();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    // The listener was stopped.
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Serve(client);
                }
                catch (IOException e)
                {
                    Console.WriteLine("Connection failed: " + e.Message);
                }
                catch (AuthenticationException e)
                {
                    Console.WriteLine("TLS failed: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Answers one HTTP/1.1 request on the connection, then closes it.
        /// </summary>
        private void Serve(TcpClient client)
        {
            using (client)
            using (SslStream stream = new SslStream(client.GetStream()))
            {
                stream.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);

                string[] lines = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
                string[] requestLine = lines[0].Split(' ');
                int contentLength = 0;
                foreach (string line in lines)
                {
                    int colon = line.IndexOf(':');
                    if (colon < 0)
                    {
                        continue;
                    }
                    string name = line.Substring(0, colon).Trim();
                    string value = line.Substring(colon + 1).Trim();
                    if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    {
                        contentLength = int.Parse(value);
                    }
                    else if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                    {
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    }
                }

                byte[] body = new byte[contentLength];
                int read = 0;
                while (read < contentLength)
                {
                    int count = stream.Read(body, read, contentLength - read);
                    if (count == 0)
                    {
                        throw new IOException("The connection closed inside the request body.");
                    }
                    read += count;
                }
                string bodyText = Encoding.UTF8.GetString(body);
                Console.WriteLine(lines[0] + (bodyText.Length > 0 ? " " + bodyText : ""));

                string status = "200 OK";
                string contentType = "text/plain";
                string answer;
                lock (this)
                {
                    answer = Answer(requestLine[0], requestLine[1], bodyText, ref status, ref contentType);
                }
                byte[] answerBytes = Encoding.UTF8.GetBytes(answer);
                Write(stream, $"HTTP/1.1 {status}\r\nContent-Type: {contentType}; charset=utf-8\r\nContent-Length: {answerBytes.Length}\r\nConnection: close\r\n\r\n");
                stream.Write(answerBytes, 0, answerBytes.Length);
                stream.Flush();
            }
        }

        private string Answer(string method, string target, string body, ref string status, ref string contentType)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            int questionMark = target.IndexOf('?');
            string path = questionMark < 0 ? target : target.Substring(0, questionMark);
            if (questionMark >= 0)
            {
                foreach (string pair in target.Substring(questionMark + 1).Split('&'))
                {
                    int equals = pair.IndexOf('=');
                    if (equals > 0)
                    {
                        query[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
                    }
                }
            }

            string api;
            query.TryGetValue("api", out api);
            if (path == "/etcapi" && method == "GET" && api == "706")
            {
                return StreamingPort.ToString();
            }
            if (path == "/etcapi" && method == "GET" && api == "704")
            {
                string title;
                query.TryGetValue("videoTitle", out title);
                Recording recording = new Recording { Name = "Recording " + (Recordings.Count + 1), Title = title };
                Recordings.Add(recording);
                contentType = "application/json";
                return "{\"data\": \"" + recording.Name + "\"}";
            }
            if (path == "/etcapi" && method == "GET" && api == "705")
            {
                Recordings.ForEach(r => r.Stopped = true);
                return "OK";
            }
            if (path == "/etcapi" && method == "POST" && api == "22")
            {
                Events.Add(body);
                return "OK";
            }
            status = "404 Not Found";
            return "Unknown call";
        }

        /// <summary>
        /// Reads the request line and headers, up to the empty line.
        /// </summary>
        private static string ReadHead(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    throw new IOException("The connection closed inside the request head.");
                }
                head.Append((char)b);
            }
            return head.ToString(0, head.Length - 4);
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
