/*
 * Helpers over the Wi-Fi adapters. The interfaces come from System.Net.NetworkInformation,
 * filtered to 802.11, and an interface's current network is asked of WlanClient by its Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using WlanApi;

namespace DaltaRix.Wlan
{
    public static class WlanTools
    {
        /// <summary>
        /// Null when the interface is on no wireless network.
        /// </summary>
        public static string GetCurrentlyConnectedSSID(NetworkInterface networkInterface)
        {
            return WlanClient.GetConnectedSsid(networkInterface.Id);
        }

        internal static List<NetworkInterface> GetWirelessInterfaces()
        {
            // Wired, loopback and other interfaces are dropped, so an empty list means no Wi-Fi
            // adapter.
            return NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211).ToList();
        }
    }
}
