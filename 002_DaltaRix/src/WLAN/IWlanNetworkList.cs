using NetworkInformation = System.Net.NetworkInformation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DaltaRix.Wlan
{
    /// <summary>
    /// Lists available Wi-Fi networks and reports changes through Notification.
    /// </summary>
    public interface IWlanNetworkList : IDisposable
    {
        /// <summary>
        /// Gets the current <see cref="WlanAvailability"/>.
        /// </summary>
        WlanAvailability Availability { get; }

        /// <summary>
        /// Gets a list of available wlan networks.
        /// </summary>
        ICollection<IWlanNetwork> GetAvailableNetworks(out WlanNetworkStatusFlags flags);

        /// <summary>
        /// Gets a list of wlan networks that auto connects.
        /// </summary>
        ICollection<string> GetAutoConnectProfiles();

        /// <summary>
        /// Enables/Disables notification when network list changes.
        /// </summary>
        void EnableNotification(bool enable);

        /// <summary>
        /// Event is raised when available networks change or availability change or connection changes.
        /// </summary>
        event Action<WlanNotificationEnum, object> Notification;
    }

    /// <summary>
    /// One Wi-Fi network as seen by an interface.
    /// </summary>
    public interface IWlanNetwork
    {
        NetworkInformation.NetworkInterface NetworkInterface { get; }

        WlanNetworkType NetworkType { get; }

        string Name { get; }

        bool IsConnected { get; }

        bool HasProfile { get; }

        bool NeedsPassword { get; }

        bool NeedsUsername { get; }

        string DefaultPassword { get; }

        void DeleteProfile();

        bool IsHidden { get; }

        /// <summary>
        /// Gets detailed information about network.
        /// </summary>
        ICollection<string> GetInfo();

        /// <summary>
        /// Gets current signal strength.
        /// </summary>
        int GetSignalStrength();

        /// <summary>
        /// Disconnect from the network.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Connect to the network.
        /// </summary>
        /// <param name="password"></param>
        bool BeginConnect(string password);

        /// <summary>
        /// Asks for a fresh scan; returns whether the request was made.
        /// </summary>
        bool Rescan();
    }
}
