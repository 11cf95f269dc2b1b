// Stand-in for the maker's NetDataLib library (its network helpers), computed here with System.Net and
// System.Net.NetworkInformation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace NetDataLib
{
    public static class NetworkTools
    {
        private const int ReachablePingTimeoutMs = 2000;

        public enum ReachableResult
        {
            Reachable,
            RemoteAddressUnknown,
            MissingLocalAddress,
            NotReachable
        }

        /// <summary>
        /// Pings all the addresses at once and answers the first one to reply, or null when none replies within the
        /// timeout.
        /// </summary>
        public static IPAddress PingToFindBestIP(int timeoutMs, List<IPAddress> ips)
        {
            var pings = ips.Select(ip => Task.Run(() => Ping(ip, timeoutMs) ? ip : null)).ToList();
            while (pings.Count > 0)
            {
                var done = Task.WhenAny(pings).Result;
                if (done.Result != null)
                    return done.Result;
                pings.Remove(done);
            }
            return null;
        }

        /// <summary>
        /// Null when there is no interface or it has no IPv4.
        /// </summary>
        public static IPv4InterfaceProperties GetIPv4PropFromInterface(NetworkInterface networkInterface)
        {
            if (networkInterface == null || !networkInterface.Supports(NetworkInterfaceComponent.IPv4))
                return null;
            try
            {
                return networkInterface.GetIPProperties().GetIPv4Properties();
            }
            catch (NetworkInformationException)
            {
                return null;
            }
        }

        /// <summary>
        /// True when a TCP connection to the port is accepted within the timeout.
        /// </summary>
        public static bool IsPortOpen(IPAddress address, int port, int timeoutMs)
        {
            using (var client = new TcpClient(address.AddressFamily))
            {
                try
                {
                    return client.ConnectAsync(address, port).Wait(timeoutMs) && client.Connected;
                }
                catch (AggregateException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// True for "localhost", this machine's host name (with or without a domain) and this machine's own addresses.
        /// </summary>
        public static bool IsLocalNameOrIP(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            if (IPAddress.TryParse(name, out var address))
                return IsLocalHost(NetworkInterface.GetAllNetworkInterfaces(), address);
            var label = name.Split('.')[0];
            return label.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                   label.Equals(Dns.GetHostName().Split('.')[0], StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for a loopback address or an address of one of the interfaces.
        /// </summary>
        public static bool IsLocalHost(NetworkInterface[] networkInterfaces, IPAddress address)
        {
            return IPAddress.IsLoopback(address) ||
                   networkInterfaces.Any(ni => ni.GetIPProperties().UnicastAddresses.Any(u => u.Address.Equals(address)));
        }

        /// <summary>
        /// The interface with this IPv4 interface index, or null.
        /// </summary>
        public static NetworkInterface FindNetworkInterface(NetworkInterface[] networkInterfaces, int ifIndex)
        {
            return networkInterfaces.FirstOrDefault(ni => GetIPv4PropFromInterface(ni)?.Index == ifIndex);
        }

        /// <summary>
        /// Whether the remote address answers a ping. localAddress and netmask are the interface's IPv4 address on the
        /// remote's subnet (else its first). When the remote does not answer, linkBoxCompatibleAddress suggests an
        /// address for this interface on the remote's subnet (under the interface's netmask), or null when there is
        /// none.
        /// </summary>
        public static ReachableResult IsReachable(NetworkInterface networkInterface, IPAddress remoteAddress, out IPAddress localAddress, out IPAddress netmask, out IPAddress linkBoxCompatibleAddress)
        {
            localAddress = netmask = linkBoxCompatibleAddress = null;
            if (remoteAddress == null || remoteAddress.Equals(IPAddress.Any) || remoteAddress.Equals(IPAddress.None))
                return ReachableResult.RemoteAddressUnknown;

            var unicast = networkInterface?.GetIPProperties().UnicastAddresses
                .Where(u => u.Address.AddressFamily == AddressFamily.InterNetwork && u.IPv4Mask != null).ToList();
            if (unicast == null || unicast.Count == 0)
                return ReachableResult.MissingLocalAddress;
            var local = unicast.FirstOrDefault(u => Mask(u.Address, u.IPv4Mask).Equals(Mask(remoteAddress, u.IPv4Mask))) ?? unicast[0];
            localAddress = local.Address;
            netmask = local.IPv4Mask;

            if (Ping(remoteAddress, ReachablePingTimeoutMs))
                return ReachableResult.Reachable;

            // The remote's network part with this interface's host part.
            var remote = remoteAddress.GetAddressBytes();
            var own = localAddress.GetAddressBytes();
            var mask = netmask.GetAddressBytes();
            var suggested = new IPAddress(remote.Select((b, i) => (byte)((b & mask[i]) | (own[i] & ~mask[i]))).ToArray());
            if (!suggested.Equals(remoteAddress))
                linkBoxCompatibleAddress = suggested;
            return ReachableResult.NotReachable;
        }

        /// <summary>
        /// True for an address that can be set statically: not null, loopback, "any" or a link-local (169.254.x.x)
        /// address.
        /// </summary>
        public static bool IsLinkBoxCompatible(IPAddress address)
        {
            if (address == null || IPAddress.IsLoopback(address) || address.Equals(IPAddress.Any))
                return false;
            var bytes = address.GetAddressBytes();
            return !(bytes[0] == 169 && bytes[1] == 254);
        }

        private static IPAddress Mask(IPAddress address, IPAddress mask)
        {
            var bytes = address.GetAddressBytes();
            var maskBytes = mask.GetAddressBytes();
            return bytes.Length != maskBytes.Length ? address : new IPAddress(bytes.Select((b, i) => (byte)(b & maskBytes[i])).ToArray());
        }

        private static bool Ping(IPAddress address, int timeoutMs)
        {
            try
            {
                using (var ping = new Ping())
                {
                    return ping.Send(address, timeoutMs).Status == IPStatus.Success;
                }
            }
            catch (PingException)
            {
                return false;
            }
        }
    }
}
