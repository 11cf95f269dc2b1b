/*
 * Saves and restores wireless reconnection state across a session through one shared
 * IWlanReconnection guarded by a lock. BeginRestoreWirelessConnection discards any previous
 * instance, creates a new one, and starts scanning for the networks stored as XML in the
 * ReconnectNetworks setting. EndRestoreWirelessConnection stops that scan, writes the instance's
 * current reconnection list back to the same setting, and disposes the instance. Exceptions from
 * either method are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using DaltaRix.Tools;
using DaltaRix.Wlan;
using DaltaRix.Properties;

namespace DaltaRix.WLAN
{
    static class WlanManager
    {
        /// <summary>
        /// Serializes Begin and End so that one call cannot dispose or replace the instance while
        /// another call is using it.
        /// </summary>
        static object accessLock = new object();
        static IWlanReconnection wlanReconnection;

        public static void BeginRestoreWirelessConnection()
        {
            try
            {
                lock(accessLock)
                {
                    // if there is an old session, stop and dispose it
                    if (wlanReconnection != null)
                    {
                        wlanReconnection.StopScanning();
                        wlanReconnection.Dispose();
                    }

                    // The new instance is stored before the settings are read, so even when
                    // nothing is saved and scanning never starts, a later End call still finds it
                    // and saves its list.
                    wlanReconnection = WlanFactory.CreateWlanReconnection();

                    string reconnectNetworks = DaltaRixSettings.Default.ReconnectNetworks;
                    if (string.IsNullOrEmpty(reconnectNetworks))
                        return;

                    // The setting holds a List<WlanReconnect> serialized as XML by Tools.ToXml in
                    // EndRestoreWirelessConnection, so the two methods must keep the same type.
                    var list = Tools.Tools.FromXml<List<WlanReconnect>>(reconnectNetworks);
                    if (list.Count == 0 || list == null)
                        return;

                    Log.Info("Check whether to restore wireless connection: {0}", reconnectNetworks);
                    wlanReconnection.StartScanning(list);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception in BeginRestoreWirelessConnection");
            }
        }

        public static void EndRestoreWirelessConnection()
        {
            try
            {
                lock(accessLock)
                {
                    // if there is no old session, then there's nothing to do
                    if (wlanReconnection == null)
                        return;

                    // Stop the Wi-Fi lookup thread and store data about connection in settings.
                    wlanReconnection.StopScanning();

                    var reconnectNetworkList = wlanReconnection.GetReconnectionList();
                    string reconnectNetworks = null;
                    // An empty list leaves reconnectNetworks null, which clears the stored setting
                    // rather than saving an empty XML list.
                    if (reconnectNetworkList.Count > 0)
                        reconnectNetworks = Tools.Tools.ToXml(reconnectNetworkList);

                    Log.Info("Saving wireless connections: '{0}'", reconnectNetworks);
                    DaltaRixSettings.Default.ReconnectNetworks = reconnectNetworks;
                    DaltaRixSettings.Default.Save();
                    wlanReconnection.Dispose();
                    // Clearing the field makes a repeated End call return early instead of saving
                    // or disposing again.
                    wlanReconnection = null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception in EndRestoreWirelessConnection");
            }
        }
    }
}
