// Stand-in for the maker's MDNSServices library (its service items): one DNS-SD service found over mDNS, with its
// addresses and its TXT record.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using NetDataLib;

namespace MDNSServices
{
    public class MDNSServiceItem
    {
        private readonly List<MDNSServiceItemLocation> _addresses = new List<MDNSServiceItemLocation>();

        public MDNSServiceItem(string fullName, string hostName, int interfaceIndex, ushort port, byte[] txtRecord)
        {
            FullName = fullName;
            HostName = hostName;
            TxtRecord = txtRecord;
        }

        public string FullName { get; }

        public string HostName { get; }

        /// <summary>
        /// A copy, safe to use while the resolver adds addresses.
        /// </summary>
        public ICollection<MDNSServiceItemLocation> Addresses
        {
            get
            {
                lock (_addresses)
                {
                    return new List<MDNSServiceItemLocation>(_addresses);
                }
            }
        }

        /// <summary>
        /// DNS-SD TXT record: length-prefixed "key=value" strings.
        /// </summary>
        public byte[] TxtRecord { get; set; }

        /// <summary>
        /// The value of the key (compared without case), empty when the key is missing or has no value.
        /// </summary>
        public string GetDictionaryValue(string key)
        {
            var txt = TxtRecord;
            for (int p = 0; p < txt.Length; p += txt[p] + 1)
            {
                var entry = Encoding.UTF8.GetString(txt, p + 1, Math.Min(txt[p], txt.Length - p - 1));
                var eq = entry.IndexOf('=');
                if ((eq < 0 ? entry : entry.Substring(0, eq)).Equals(key, StringComparison.OrdinalIgnoreCase))
                    return eq < 0 ? string.Empty : entry.Substring(eq + 1);
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds the address, or replaces the known one with the same IP by this newer observation.
        /// </summary>
        public void AddOrUpdateAddress(MDNSServiceItemLocation location)
        {
            lock (_addresses)
            {
                var index = _addresses.FindIndex(a => a.IPAddress.Equals(location.IPAddress));
                if (index < 0)
                    _addresses.Add(location);
                else
                    _addresses[index] = location;
            }
        }
    }

    /// <summary>
    /// One address of a service and the local interface it is reached through (null when unknown).
    /// </summary>
    public class MDNSServiceItemLocation
    {
        public MDNSServiceItemLocation(IPAddress ipAddress, NetworkInterface networkInterface)
        {
            IPAddress = ipAddress;
            NetworkInterface = networkInterface;
            InterfaceIndex = NetworkTools.GetIPv4PropFromInterface(networkInterface)?.Index ?? 0;
            LastObserved = DateTime.Now;
        }

        public IPAddress IPAddress { get; }

        public NetworkInterface NetworkInterface { get; }

        /// <summary>
        /// The interface's IPv4 index, 0 when unknown.
        /// </summary>
        public int InterfaceIndex { get; }

        public DateTime LastObserved { get; }

        public override string ToString()
        {
            return IPAddress.ToString();
        }
    }
}
