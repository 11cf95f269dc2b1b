/*
 * Each query walks the current wireless interfaces and asks WlanClient about each one by its Id,
 * so results follow adapters as they come and go. Every scanned network is wrapped with the
 * interface it was seen on, and that interface's Id is what its later actions use: connect,
 * disconnect, rescan and deleting the profile. Notifications come from the static NetworkChange
 * events and are passed on as Notification. Nothing is raised until EnableNotification(true) is
 * called, and Dispose removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using DaltaRix.Resources;
using WlanApi;

namespace DaltaRix.Wlan
{
    /// <summary>
    /// The networks seen by this computer's wireless interfaces. Which interfaces there are comes
    /// from System.Net.NetworkInformation; what each one sees comes from the Windows Wi-Fi API.
    /// </summary>
    internal class WlanNetworkList : IWlanNetworkList
    {
        public WlanAvailability Availability
        {
            get
            {
                try
                {
                    // Asked again on every read. An error while listing the interfaces becomes
                    // GeneralError instead of an exception, and zero wireless interfaces gives
                    // NoAdapter.
                    return WlanTools.GetWirelessInterfaces().Count == 0 ? WlanAvailability.NoAdapter : WlanAvailability.Available;
                }
                catch (NetworkInformationException)
                {
                    return WlanAvailability.GeneralError;
                }
            }
        }

        public ICollection<IWlanNetwork> GetAvailableNetworks(out WlanNetworkStatusFlags flags)
        {
            var networks = new List<IWlanNetwork>();
            var interfaces = WlanTools.GetWirelessInterfaces();
            // The flag is set only when there is no wireless interface, and then the list is
            // empty. An interface that sees no networks still gives None.
            flags = interfaces.Count == 0 ? WlanNetworkStatusFlags.NoWirelessInterface : WlanNetworkStatusFlags.None;
            foreach (var networkInterface in interfaces)
            {
                // A network seen by two adapters appears twice, once with each interface.
                foreach (var network in WlanClient.GetAvailableNetworks(networkInterface.Id))
                {
                    networks.Add(new WlanNetwork(networkInterface, network));
                }
            }
            return networks;
        }

        public ICollection<string> GetAutoConnectProfiles()
        {
            var profiles = new List<string>();
            foreach (var networkInterface in WlanTools.GetWirelessInterfaces())
            {
                // Names from all interfaces are appended with no de-duplication, so a profile
                // stored on two adapters is listed twice.
                profiles.AddRange(WlanClient.GetAutoConnectProfiles(networkInterface.Id));
            }
            return profiles;
        }

        public void EnableNotification(bool enable)
        {
            // Removing first keeps one subscription however often it is enabled.
            NetworkChange.NetworkAvailabilityChanged -= OnAvailabilityChanged;
            NetworkChange.NetworkAddressChanged -= OnAddressChanged;
            if (enable)
            {
                NetworkChange.NetworkAvailabilityChanged += OnAvailabilityChanged;
                NetworkChange.NetworkAddressChanged += OnAddressChanged;
            }
        }

        public event Action<WlanNotificationEnum, object> Notification;

        private void OnAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            Notification?.Invoke(WlanNotificationEnum.AvailabilityChanged, e.IsAvailable);
        }

        private void OnAddressChanged(object sender, EventArgs e)
        {
            // Fires on an address change on any interface, wired ones included, and carries no
            // argument.
            Notification?.Invoke(WlanNotificationEnum.ConnectionChanged, null);
        }

        public void Dispose()
        {
            // The NetworkChange events are static and hold this instance through its handlers, so
            // this unsubscribing is what releases it.
            EnableNotification(false);
        }
    }

    /// <summary>
    /// One network in a wireless interface's scan list.
    /// </summary>
    internal class WlanNetwork : IWlanNetwork
    {
        private readonly WlanAvailableNetwork network;

        public WlanNetwork(NetworkInterface networkInterface, WlanAvailableNetwork network)
        {
            NetworkInterface = networkInterface;
            this.network = network;
        }

        /// <summary>
        /// Its Id is the key for every WlanClient call this network makes.
        /// </summary>
        public NetworkInterface NetworkInterface { get; }

        /// <summary>
        /// Only infrastructure networks map to Infrastructure; every other kind becomes Other.
        /// </summary>
        public WlanNetworkType NetworkType => network.IsInfrastructure ? WlanNetworkType.Infrastructure : WlanNetworkType.Other;

        public string Name => network.Ssid;

        public bool IsConnected => network.IsConnected;

        public bool HasProfile => network.HasProfile;

        /// <summary>
        /// True for any secured network, even one that already has a stored profile.
        /// </summary>
        public bool NeedsPassword => network.SecurityEnabled;

        public bool NeedsUsername => network.NeedsUsername;

        /// <summary>
        /// No network has a password known in advance; connecting without one uses the stored profile.
        /// </summary>
        public string DefaultPassword => null;

        public void DeleteProfile()
        {
            WlanClient.DeleteProfile(NetworkInterface.Id, Name);
        }

        /// <summary>
        /// A hidden network does not broadcast its name.
        /// </summary>
        public bool IsHidden => string.IsNullOrEmpty(Name);

        public ICollection<string> GetInfo()
        {
            // Each line is a label and a value; the bools print as True or False.
            return new List<string>
            {
                Texts.Wlan_InfoName + " " + Name,
                Texts.Wlan_InfoChannel + " " + network.Channel,
                Texts.Wlan_InfoConnected + " " + IsConnected,
                Texts.Wlan_InfoHasProfile + " " + HasProfile,
            };
        }

        public int GetSignalStrength()
        {
            return network.SignalQuality;
        }

        public void Disconnect()
        {
            // Disconnects the whole interface from whatever network it is on, which need not be
            // this one.
            WlanClient.Disconnect(NetworkInterface.Id);
        }

        public bool BeginConnect(string password)
        {
            return WlanClient.Connect(NetworkInterface.Id, Name, password);
        }

        public bool Rescan()
        {
            // Scans everything this interface sees, not just this network; new results appear in a
            // later GetAvailableNetworks call.
            return WlanClient.Scan(NetworkInterface.Id);
        }
    }
}
