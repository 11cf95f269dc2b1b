using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DaltaRix.SimulatorDiscovery;
using MDNSServices;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A simulation engine announced over mDNS on this machine (the test answers the queries itself, on loopback).
    /// </summary>
    public class MdnsDiscoveryTests
    {
        private static readonly IPAddress Group = IPAddress.Parse("224.0.0.251");

        [Fact]
        public void EngineAnnouncedOnThisMachineBecomesASimulatorReachableAtItsAddress()
        {
            var instance = Dns.GetHostName() + ";1._simse._tcp.local";
            var answer = new byte[] { 0, 0, 0x84, 0, 0, 0, 0, 3, 0, 0, 0, 0 }
                .Concat(Record("_simse._tcp.local", 12, Name(instance)))
                .Concat(Record(instance, 33, new byte[] { 0, 0, 0, 0, 0x3A, 0x9D }.Concat(Name("engine.local")).ToArray()))
                .Concat(Record("engine.local", 1, IPAddress.Loopback.GetAddressBytes())).ToArray();
            var loopback = NetworkInterface.GetAllNetworkInterfaces().First(ni => ni.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            var resolver = new BonjourResolver(new List<string> { "_simse._tcp" });
            var found = new ManualResetEventSlim();
            resolver.ListUpdated += found.Set;

            using (var responder = new UdpClient())
            {
                responder.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                responder.Client.Bind(new IPEndPoint(IPAddress.Any, 5353));
                responder.JoinMulticastGroup(Group, IPAddress.Loopback);
                responder.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Loopback.GetAddressBytes());
                Task.Run(() => Answer(responder, answer));
                resolver.Connect();
                try
                {
                    Assert.True(found.Wait(10000));
                }
                finally
                {
                    resolver.Disconnect();
                }
            }
            var simulator = new Simulator();
            simulator.CopyFrom(resolver.GetServiceList().Values.Single());

            Assert.Equal(instance + ".", simulator.MDNSFullName);
            Assert.Equal(IPAddress.Loopback, simulator.PingToFindBestIP(false));
            Assert.Equal("127.0.0.1", simulator.IP);
            Assert.Equal(loopback.GetIPProperties().GetIPv4Properties().Index, simulator.InterfaceIndex);
        }

        /// <summary>
        /// Answers every query for _simse until the client is closed.
        /// </summary>
        private static void Answer(UdpClient responder, byte[] answer)
        {
            try
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    var query = responder.Receive(ref from);
                    if ((query[2] & 0x80) == 0 && Encoding.ASCII.GetString(query).Contains("_simse"))
                        responder.Send(answer, answer.Length, new IPEndPoint(Group, 5353));
                }
            }
            catch (Exception)
            {
            }
        }

        private static byte[] Name(string name)
        {
            return name.Split('.').SelectMany(l => new[] { (byte)l.Length }.Concat(Encoding.UTF8.GetBytes(l))).Concat(new byte[] { 0 }).ToArray();
        }

        private static byte[] Record(string name, byte type, byte[] data)
        {
            return Name(name).Concat(new byte[] { 0, type, 0, 1, 0, 0, 0, 120, 0, (byte)data.Length }).Concat(data).ToArray();
        }
    }
}
