// Part of the simulation engine stand-in: answers mDNS queries on the loopback interface for its service
// "_simse._tcp.local." with a PTR, SRV, TXT and A record. The TXT record holds what the wizard's discovery reads:
// simulator (the manikin type), virtual (1 or 0), ver (protocol version) and aver (application version).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SimulationEngine
{
    /// <summary>
    /// A background thread reads every UDP packet on port 5353. One longer than the 12-byte header,
    /// with the response bit clear and holding "_simse" or the host name anywhere in its bytes,
    /// gets one multicast reply, built anew from Engine.Get, so parameter changes show in the next
    /// TXT record. The SRV record gives Engine.Port and the A record 127.0.0.1. Dispose closes the
    /// socket, which ends the loop.
    /// </summary>
    internal class MdnsResponder : IDisposable
    {
        private const int MdnsPort = 5353;
        private const string ServiceType = "_simse._tcp.local.";
        private static readonly IPAddress Group = IPAddress.Parse("224.0.0.251");

        private readonly Engine engine;
        private readonly string hostName = Dns.GetHostName();
        private readonly UdpClient udp = new UdpClient();

        public MdnsResponder(Engine engine)
        {
            this.engine = engine;
            InstanceName = hostName + ";1." + ServiceType;
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, MdnsPort));
            udp.JoinMulticastGroup(Group, IPAddress.Loopback);
            udp.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Loopback.GetAddressBytes());
            new Thread(Receive) { IsBackground = true, Name = "mDNS responder" }.Start();
        }

        public string InstanceName { get; }

        public void Dispose()
        {
            udp.Close();
        }

        /// <summary>
        /// Answers each query that names the service, the instance or the host, until closed.
        /// </summary>
        private void Receive()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] query = udp.Receive(ref from);
                    string text = Encoding.UTF8.GetString(query);
                    if (query.Length > 12 && (query[2] & 0x80) == 0 &&
                        (text.IndexOf("_simse", StringComparison.OrdinalIgnoreCase) >= 0 || text.IndexOf(hostName, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        byte[] answer = Answer();
                        udp.Send(answer, answer.Length, new IPEndPoint(Group, MdnsPort));
                    }
                }
            }
            catch (Exception)
            {
                // Closed.
            }
        }

        private byte[] Answer()
        {
            string host = hostName + ".local.";
            string virtualFlag = string.Equals(engine.Get("isVirtualManikin"), "true", StringComparison.OrdinalIgnoreCase) ? "1" : "0";
            IEnumerable<byte> txt = new[]
            {
                "simulator=" + Engine.ManikinType,
                "virtual=" + virtualFlag,
                "ver=" + engine.Get("riAppProtocolVersion"),
                "aver=" + engine.Get("riAppVersion")
            }.SelectMany(entry => new[] { (byte)Encoding.UTF8.GetByteCount(entry) }.Concat(Encoding.UTF8.GetBytes(entry)));
            return new byte[] { 0, 0, 0x84, 0, 0, 0, 0, 4, 0, 0, 0, 0 }
                .Concat(Record(ServiceType, 12, Name(InstanceName)))
                .Concat(Record(InstanceName, 33, new byte[] { 0, 0, 0, 0, Engine.Port >> 8, Engine.Port & 0xFF }.Concat(Name(host))))
                .Concat(Record(InstanceName, 16, txt))
                .Concat(Record(host, 1, IPAddress.Loopback.GetAddressBytes()))
                .ToArray();
        }

        private static IEnumerable<byte> Name(string name)
        {
            return name.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)
                .SelectMany(label => new[] { (byte)Encoding.UTF8.GetByteCount(label) }.Concat(Encoding.UTF8.GetBytes(label)))
                .Concat(new byte[] { 0 });
        }

        /// <summary>
        /// One resource record of class IN with a TTL of 120 s.
        /// </summary>
        private static IEnumerable<byte> Record(string name, byte type, IEnumerable<byte> data)
        {
            byte[] rdata = data.ToArray();
            return Name(name).Concat(new byte[] { 0, type, 0, 1, 0, 0, 0, 120, (byte)(rdata.Length >> 8), (byte)rdata.Length }).Concat(rdata);
        }
    }
}
