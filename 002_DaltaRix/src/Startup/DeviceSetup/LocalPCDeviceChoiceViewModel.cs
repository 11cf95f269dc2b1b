/*
 * Describes the local computer as a device choice and reports how it reaches the network. The
 * constructor fills version, machine name, image and a connected flag. Tick(WifiItem) inspects the
 * given Wi-Fi item and the machine's adapters on the calling thread, then applies the result on
 * the UI thread. Wi-Fi takes precedence over a wired link, and with neither the status becomes
 * ConnectionFailure.
 */
using DaltaRix.Tools;
using DaltaRix.Wlan;
using UnifiedTools;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using Lleap.Ui.Base.Resources.Life;
using System;
using System.Net.NetworkInformation;
using System.Windows;

namespace DaltaRix.Startup.DeviceSetup
{
    public class LocalPCDeviceChoiceViewModel : DropDownDeviceChoiceViewModel
	{
		public LocalPCDeviceChoiceViewModel()
		{
            // An exception, for example from the installation lookup, is logged and leaves the
            // properties after it at their defaults; the image path is written to the field
            // directly, so it raises no change notification.
            try
            {
                Version = InstallationManager.Instance.GetInstallation(InstallationManager.InstallationEnum.InstallationClassic).Version;
                DisplayName = Environment.MachineName;
                _imageSource = "Elearning.png";
                IsConnected = true;
            }
            catch (Exception e)
            {
                Log.Error(e, "Error while initializing LocalPCDeviceGroupViewModel");
            }
        }

        public void Tick(WifiItem selectedWifi)
        {
            // All facts are captured into locals before the UI delegate runs: a null item yields
            // no Wi-Fi, an empty name and a signal step of -1, and a LAN item never counts as
            // Wi-Fi.
            bool hasWifi = selectedWifi != null && !selectedWifi.IsLAN;
            bool isWifiConnected = selectedWifi != null && !selectedWifi.IsLAN && selectedWifi.Network.IsConnected;
            string networkName = selectedWifi != null ? selectedWifi.Name : "";
            int signalStrengthStep = selectedWifi != null ? selectedWifi.SignalStrengthStep : -1;
            bool hasLAN = false;
            bool isLANConnected = false;
            string lanName = "";

            try
            {
                // Every adapter that is not 802.11, loopback or tunnel counts as wired, so lanName
                // ends as the last such adapter, and one adapter that is Up and has sent and
                // received IPv4 bytes is enough to mark wired as connected.
                foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.NetworkInterfaceType != NetworkInterfaceType.Wireless80211 &&
                        ni.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                        ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    {
                        hasLAN = true;
                        lanName = ni.Name;
                        if (ni.OperationalStatus == OperationalStatus.Up &&
                            ni.GetIPv4Statistics().BytesSent > 0 &&
                            ni.GetIPv4Statistics().BytesReceived > 0)
                        {
                            isLANConnected = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Error iterating networks");
            }

            // The culture is updated before the delegate reads any localized resource text.
            Tools.Tools.UpdateUICulture();
            Tools.Tools.RunOnUIThread(new Action(() =>
            {
                try
                {
                    // Example: a connected Wi-Fi item plus an active Ethernet adapter still shows
                    // Wireless with the item's name and signal step; with no item and an Up
                    // adapter that has sent and received IPv4 bytes, Wired is shown with the
                    // adapter name.
                    if (hasWifi && isWifiConnected)
                    {
                        NetworkTypeName = Resources.Texts.DeviceSetup_Wireless;
                        ConnectionStatusName = Resources.Texts.DeviceSetup_Connected;
                        Status = DeviceStatus.Connected;
                        NetworkName = selectedWifi != null ? selectedWifi.Name : networkName;
                        IsWifiConnected = true;
                        // SignalStrengthStep is written only in this branch, so the wired and
                        // no-network branches keep whatever step was last shown.
                        SignalStrengthStep = signalStrengthStep;
                        RequiresUsername = selectedWifi.NeedsUsername;
                    }
                    else if (hasLAN && isLANConnected)
                    {
                        NetworkTypeName = Resources.Texts.DeviceSetup_Wired;
                        ConnectionStatusName = Resources.Texts.DeviceSetup_Connected;
                        Status = DeviceStatus.Connected;
                        NetworkName = lanName;
                        IsWifiConnected = false;
                        RequiresUsername = false;
                    }
                    else
                    {
                        NetworkTypeName = Resources.Texts.DeviceSetup_NoNetwork;
                        ConnectionStatusName = Resources.Texts.DeviceSetup_NotConnected; 
                        NetworkName = Resources.Texts.DeviceSetup_NoNetwork;
                        Status = DeviceStatus.ConnectionFailure;
                        IsWifiConnected = false;
                        RequiresUsername = false;
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Error when trying to update GUI in local PC device group");
                }

            }));
        }
    }
}
