using System;
using System.ComponentModel;

namespace DaltaRix.Wlan
{
    /// <summary>
    /// Whether this computer can use Wi-Fi at all.
    /// </summary>
    public enum WlanAvailability
    {
        Available,
        NoAdapter,
        GeneralError
    }

    /// <summary>
    /// What limited a network list.
    /// </summary>
    [Flags]
    public enum WlanNetworkStatusFlags
    {
        None = 0,
        NoWirelessInterface = 1
    }

    public enum WlanNotificationEnum
    {
        /// <summary>
        /// The argument is whether any network is available.
        /// </summary>
        AvailabilityChanged,
        /// <summary>
        /// An interface's addresses changed, as they do when it joins or leaves a network.
        /// </summary>
        ConnectionChanged
    }

    /// <summary>
    /// The lower-cased name is also the image name, Resources\network_&lt;name&gt;.png.
    /// </summary>
    public enum WlanNetworkType
    {
        [Description("Access point")]
        Infrastructure,
        [Description("Other")]
        Other
    }

    /// <summary>
    /// A wireless connection to restore: the interface (its NetworkInterface.Id) and the network it was on.
    /// </summary>
    public class WlanReconnect
    {
        public string InterfaceId { get; set; }

        public string Ssid { get; set; }
    }
}
