using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using MDNSServices;
using NetDataLib;

namespace DaltaRix.SimulatorDiscovery
{
    /// <summary>
    /// A LLEAP host announced over mDNS. Its addresses come with each announcement; IP stays empty
    /// until EstablishConnection finds one that answers a ping.
    /// </summary>
    public class LLEAPClient
    {
        /// <summary>
        /// Discovery renews the announcement every pass (about 2 s); after this long without one the
        /// host counts as gone.
        /// </summary>
        private const int DisappearedAfterSeconds = 15;

        private string _fullName;
        private List<IPAddress> _addresses = new List<IPAddress>();
        private DateTime _lastSeen = DateTime.Now;

        public string Name { get; set; }

        public string IP { get; private set; }

        /// <summary>
        /// The same host is the one announced under the same full service name.
        /// </summary>
        public bool Equals(MDNSServiceItem item)
        {
            return item != null && item.FullName == _fullName;
        }

        public void CopyFrom(MDNSServiceItem item)
        {
            _fullName = item.FullName;
            _addresses = item.Addresses.Select(a => a.IPAddress).ToList();
            _lastSeen = DateTime.Now;
        }

        /// <summary>
        /// Blocks while the announced addresses are pinged; IP becomes the first to answer, or
        /// stays empty when none does.
        /// </summary>
        public void EstablishConnection()
        {
            IP = NetworkTools.PingToFindBestIP(Tools.Tools.GetIntSetting("pingMaxTimeout", 2000), _addresses)?.ToString();
        }

        public bool ConsiderDisappeared()
        {
            return (DateTime.Now - _lastSeen).TotalSeconds > DisappearedAfterSeconds;
        }

        /// <summary>
        /// Nothing in this build moves this computer's Wi-Fi for a LLEAP host (that is the host
        /// network service, LLEAPServices, which is left out), so there is no adapter state to reset.
        /// </summary>
        public static void ResetLocalWiFiAdapter()
        {
        }
    }
}
