// Stand-in for the maker's MDNSServices library (its resolver and service check): DNS-SD browsing over multicast DNS.
// No served package does this on net48, so the resolver sends the queries itself over UDP multicast (224.0.0.251:5353)
// on this machine's links and reads the PTR, SRV, TXT and A answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MDNSServices
{
    /// <summary>
    /// The resolver speaks mDNS itself, so there is no system service that could be stopped or missing.
    /// </summary>
    public static class HandleService
    {
        public enum ServiceStatus_t
        {
            ServiceStatusRunning,
            ServiceStatusStopped,
            ServiceStatusNotInstalled
        }

        public static ServiceStatus_t getStatus => ServiceStatus_t.ServiceStatusRunning;

        /// <summary>
        /// Null: started.
        /// </summary>
        public static string startService()
        {
            return null;
        }
    }

    /// <summary>
    /// Browses the given service types (e.g. "_simse._tcp") in the ".local." domain. The list is keyed by the
    /// service's full name ("instance._simse._tcp.local."); ListUpdated is raised, on the receiving thread, when a
    /// service, its TXT record or its addresses change.
    /// </summary>
    public class BonjourResolver
    {
        private const int MdnsPort = 5353;
        private const int MaxQueryIntervalMs = 60000;
        private const ushort A = 1, PTR = 12, TXT = 16, SRV = 33;
        private static readonly IPAddress Group = IPAddress.Parse("224.0.0.251");

        private readonly List<string> _serviceNames;
        private readonly HashSet<string> _instances = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _srv = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, byte[]> _txt = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, HashSet<IPAddress>> _hostAddresses = new Dictionary<string, HashSet<IPAddress>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, MDNSServiceItem> _items = new Dictionary<string, MDNSServiceItem>(StringComparer.OrdinalIgnoreCase);
        private Socket _socket;
        private Timer _queryTimer;
        private int _queryIntervalMs;

        public BonjourResolver(List<string> serviceNames)
        {
            _serviceNames = serviceNames.Select(s => s.TrimEnd('.') + ".local.").ToList();
        }

        public event Action<string> LogEvent;

        public event Action ListUpdated;

        /// <summary>
        /// Joins the mDNS group on every IPv4 interface that is up (and loopback) and queries at once, then again after
        /// 1, 2, 4 … s, at most every minute.
        /// </summary>
        public void Connect()
        {
            Disconnect();
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.Bind(new IPEndPoint(IPAddress.Any, MdnsPort));
            foreach (var local in LocalAddresses())
            {
                try
                {
                    socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(Group, local));
                }
                catch (SocketException e)
                {
                    LogEvent?.Invoke("mDNS: cannot join on " + local + ": " + e.Message);
                }
            }
            _socket = socket;
            new Thread(() => ReceiveLoop(socket)) { IsBackground = true, Name = "mDNS" }.Start();
            _queryIntervalMs = 1000;
            _queryTimer = new Timer(SendQuery, socket, Timeout.Infinite, Timeout.Infinite);
            _queryTimer.Change(0, Timeout.Infinite);
        }

        public void Disconnect()
        {
            var socket = _socket;
            _socket = null;
            _queryTimer?.Dispose();
            socket?.Close();
        }

        /// <summary>
        /// A copy of the services found whose host is known.
        /// </summary>
        public Dictionary<string, MDNSServiceItem> GetServiceList()
        {
            lock (_items)
            {
                return new Dictionary<string, MDNSServiceItem>(_items);
            }
        }

        private static IEnumerable<IPAddress> LocalAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(ni => ni.OperationalStatus == OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                .SelectMany(ni => ni.GetIPProperties().UnicastAddresses)
                .Select(u => u.Address)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork);
        }

        /// <summary>
        /// Asks for the service types, and for what is still missing: the SRV and TXT of known instances, the A of
        /// their hosts.
        /// </summary>
        private void SendQuery(object state)
        {
            var socket = (Socket)state;
            var questions = new List<Tuple<string, ushort>>();
            lock (_items)
            {
                questions.AddRange(_serviceNames.Select(s => Tuple.Create(s, PTR)));
                foreach (var instance in _instances.Where(i => !_srv.ContainsKey(i) || !_txt.ContainsKey(i)))
                {
                    questions.Add(Tuple.Create(instance, SRV));
                    questions.Add(Tuple.Create(instance, TXT));
                }
                questions.AddRange(_srv.Values.Distinct().Where(h => !_hostAddresses.ContainsKey(h)).Select(h => Tuple.Create(h, A)));
            }
            var message = new List<byte> { 0, 0, 0, 0, (byte)(questions.Count >> 8), (byte)questions.Count, 0, 0, 0, 0, 0, 0 };
            foreach (var question in questions)
            {
                foreach (var label in question.Item1.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var bytes = Encoding.UTF8.GetBytes(label);
                    message.Add((byte)bytes.Length);
                    message.AddRange(bytes);
                }
                message.AddRange(new byte[] { 0, 0, (byte)question.Item2, 0, 1 });
            }
            foreach (var local in LocalAddresses())
            {
                try
                {
                    socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, local.GetAddressBytes());
                    socket.SendTo(message.ToArray(), new IPEndPoint(Group, MdnsPort));
                }
                catch (Exception)
                {
                    // No multicast on that link, or disconnected meanwhile.
                }
            }
            try
            {
                if (_socket != socket)
                    return;
                _queryTimer.Change(_queryIntervalMs, Timeout.Infinite);
                _queryIntervalMs = Math.Min(2 * _queryIntervalMs, MaxQueryIntervalMs);
            }
            catch (ObjectDisposedException)
            {
                // Disconnected meanwhile.
            }
        }

        private void ReceiveLoop(Socket socket)
        {
            var buffer = new byte[9000];
            while (_socket == socket)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length;
                try
                {
                    length = socket.ReceiveFrom(buffer, ref from);
                }
                catch (Exception)
                {
                    continue;
                }
                try
                {
                    if (Read(buffer, length))
                        ListUpdated?.Invoke();
                }
                catch (Exception e)
                {
                    LogEvent?.Invoke("mDNS: answer from " + from + " not taken: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Takes in the answers of one DNS message (queries are skipped) and answers whether the list changed. A PTR
        /// with TTL 0 (goodbye) removes the service.
        /// </summary>
        private bool Read(byte[] m, int length)
        {
            if (length < 12 || (m[2] & 0x80) == 0)
                return false;
            var changed = false;
            var p = 12;
            for (int i = Word(m, 4); i > 0; i--)
            {
                ReadName(m, ref p);
                p += 4;
            }
            lock (_items)
            {
                for (int i = Word(m, 6) + Word(m, 8) + Word(m, 10); i > 0; i--)
                {
                    var name = ReadName(m, ref p);
                    int type = Word(m, p), ttl = Word(m, p + 4) << 16 | Word(m, p + 6), rdLength = Word(m, p + 8), rd = p + 10;
                    p = rd + rdLength;
                    if (p > length)
                        throw new IndexOutOfRangeException("record past the end");
                    if (type == PTR && _serviceNames.Contains(name, StringComparer.OrdinalIgnoreCase))
                    {
                        var instance = ReadName(m, ref rd);
                        if (ttl != 0)
                            _instances.Add(instance);
                        else if (_instances.Remove(instance))
                            changed |= _items.Remove(instance);
                    }
                    else if (type == SRV)
                    {
                        rd += 6;
                        _srv[name] = ReadName(m, ref rd);
                    }
                    else if (type == TXT)
                        _txt[name] = m.Skip(rd).Take(rdLength).ToArray();
                    else if (type == A && rdLength == 4)
                    {
                        if (!_hostAddresses.ContainsKey(name))
                            _hostAddresses[name] = new HashSet<IPAddress>();
                        _hostAddresses[name].Add(new IPAddress(m.Skip(rd).Take(4).ToArray()));
                    }
                }
                foreach (var instance in _instances)
                {
                    if (!_srv.TryGetValue(instance, out var host))
                        continue;
                    _txt.TryGetValue(instance, out var txt);
                    if (!_items.TryGetValue(instance, out var item))
                    {
                        _items[instance] = item = new MDNSServiceItem(instance, host, 0, 0, txt ?? new byte[0]);
                        changed = true;
                    }
                    else if (txt != null && !txt.SequenceEqual(item.TxtRecord))
                    {
                        item.TxtRecord = txt;
                        changed = true;
                    }
                    if (!_hostAddresses.TryGetValue(host, out var addresses))
                        continue;
                    var known = item.Addresses.Count;
                    foreach (var address in addresses)
                        item.AddOrUpdateAddress(new MDNSServiceItemLocation(address, InterfaceOf(address)));
                    changed |= item.Addresses.Count != known;
                }
            }
            return changed;
        }

        private static int Word(byte[] m, int p)
        {
            return m[p] << 8 | m[p + 1];
        }

        /// <summary>
        /// A domain name, following compression pointers, as "label.label.".
        /// </summary>
        private static string ReadName(byte[] m, ref int p)
        {
            var labels = new List<string>();
            int q = p, jumps = 0;
            while (m[q] != 0)
            {
                if ((m[q] & 0xC0) == 0xC0)
                {
                    if (jumps++ == 0)
                        p = q + 2;
                    if (jumps > 64)
                        throw new InvalidOperationException("name pointer loop");
                    q = (m[q] & 0x3F) << 8 | m[q + 1];
                    continue;
                }
                labels.Add(Encoding.UTF8.GetString(m, q + 1, m[q]));
                q += m[q] + 1;
            }
            if (jumps == 0)
                p = q + 1;
            return string.Join(".", labels) + ".";
        }

        /// <summary>
        /// The local interface whose IPv4 subnet holds the address, or null.
        /// </summary>
        private static NetworkInterface InterfaceOf(IPAddress address)
        {
            var a = BitConverter.ToUInt32(address.GetAddressBytes(), 0);
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(ni => ni.GetIPProperties().UnicastAddresses.Any(u =>
                u.Address.AddressFamily == AddressFamily.InterNetwork && u.IPv4Mask != null &&
                ((BitConverter.ToUInt32(u.Address.GetAddressBytes(), 0) ^ a) & BitConverter.ToUInt32(u.IPv4Mask.GetAddressBytes(), 0)) == 0));
        }
    }
}
