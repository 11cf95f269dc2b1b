// Stand-in for the Windows Native Wi-Fi API (wlanapi.dll: WlanScan, WlanGetAvailableNetworkList, WlanConnect,
// WlanDisconnect, WlanDeleteProfile, WlanQueryInterface), which no package served for net48 wraps. It reaches no
// Wi-Fi hardware: it finds no networks, reports no connection and joins none. Interfaces are named by
// System.Net.NetworkInformation.NetworkInterface.Id.
using System.Collections.Generic;

namespace WlanApi
{
    /// <summary>
    /// One network in an interface's scan list.
    /// </summary>
    public class WlanAvailableNetwork
    {
        public string Ssid { get; set; }

        /// <summary>
        /// An access point, as opposed to an ad hoc network.
        /// </summary>
        public bool IsInfrastructure { get; set; }

        public bool IsConnected { get; set; }

        public bool HasProfile { get; set; }

        public bool SecurityEnabled { get; set; }

        /// <summary>
        /// 802.1X sign-in, which asks for a user name.
        /// </summary>
        public bool NeedsUsername { get; set; }

        /// <summary>
        /// 0-100.
        /// </summary>
        public int SignalQuality { get; set; }

        public int Channel { get; set; }
    }

    public static class WlanClient
    {
        public static List<WlanAvailableNetwork> GetAvailableNetworks(string interfaceId)
        {
            return new List<WlanAvailableNetwork>();
        }

        public static List<string> GetAutoConnectProfiles(string interfaceId)
        {
            return new List<string>();
        }

        /// <summary>
        /// The SSID the interface is connected to, or null.
        /// </summary>
        public static string GetConnectedSsid(string interfaceId)
        {
            return null;
        }

        /// <summary>
        /// False when the scan could not be requested.
        /// </summary>
        public static bool Scan(string interfaceId)
        {
            return false;
        }

        /// <summary>
        /// Starts joining the network, with its stored profile when password is null. False when it could not start.
        /// </summary>
        public static bool Connect(string interfaceId, string ssid, string password)
        {
            return false;
        }

        public static void Disconnect(string interfaceId)
        {
        }

        public static void DeleteProfile(string interfaceId, string ssid)
        {
        }
    }
}
