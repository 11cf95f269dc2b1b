// Stand-in for the debrief server's etcapi: serves it over HTTPS on 127.0.0.1 until the process is ended.
// Usage: mono EtcApiServer.exe [port]   (port 443 by default, where SimLink looks for it)
using System;
using System.Threading;

namespace EtcApiServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 443;
            Server server = new Server(Server.CreateCertificate(), port);
            server.Start();
            Console.WriteLine("Serving https://127.0.0.1:" + server.Port + "/etcapi");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
