using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WlanApi;

namespace DaltaRix.Wlan
{
    /// <summary>
    /// Rejoins saved wireless connections: every few seconds each interface not yet back on its
    /// network rejoins it once a scan shows it. Scanning stops by itself when all are restored.
    /// </summary>
    internal class WlanReconnection : IWlanReconnection
    {
        private const int ScanIntervalMs = 5000;
        private readonly object accessLock = new object();
        private List<WlanReconnect> pending = new List<WlanReconnect>();
        private Timer timer;

        public void StartScanning(List<WlanReconnect> list)
        {
            lock (accessLock)
            {
                pending = new List<WlanReconnect>(list);
                if (timer == null)
                {
                    timer = new Timer(_ => Reconnect(), null, 0, ScanIntervalMs);
                }
            }
        }

        private void Reconnect()
        {
            lock (accessLock)
            {
                pending.RemoveAll(r => WlanClient.GetConnectedSsid(r.InterfaceId) == r.Ssid ||
                                       WlanClient.GetAvailableNetworks(r.InterfaceId).Any(n => n.Ssid == r.Ssid) && WlanClient.Connect(r.InterfaceId, r.Ssid, null));
                foreach (var interfaceId in pending.Select(r => r.InterfaceId).Distinct())
                {
                    WlanClient.Scan(interfaceId);
                }
                if (pending.Count == 0)
                {
                    StopScanning();
                }
            }
        }

        public void StopScanning()
        {
            lock (accessLock)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// The connections to restore next time: the network each wireless interface is on now.
        /// </summary>
        public List<WlanReconnect> GetReconnectionList()
        {
            var list = new List<WlanReconnect>();
            foreach (var networkInterface in WlanTools.GetWirelessInterfaces())
            {
                var ssid = WlanTools.GetCurrentlyConnectedSSID(networkInterface);
                if (ssid != null)
                {
                    list.Add(new WlanReconnect { InterfaceId = networkInterface.Id, Ssid = ssid });
                }
            }
            return list;
        }

        public void Dispose()
        {
            StopScanning();
        }
    }
}
