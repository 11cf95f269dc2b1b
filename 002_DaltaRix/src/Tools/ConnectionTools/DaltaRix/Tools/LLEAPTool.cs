/*
 * Bridges the generic wifi calls of WifiConnectionToolBase to a list of LLEAPClient objects
 * supplied through SetLLEAPClients. SetWifi finds the matching client and clears or sets its wifi,
 * then reports the resulting state through GetWifi. GetWifi refreshes the client's network status
 * and packs it into a ReturnValue of string key/value pairs. SetLLEAPClients must be called first:
 * with _clients null the foreach throws, which is caught, and null is returned.
 */
using System;
using System.Collections.Generic;
using DaltaRix.SimulatorDiscovery;
using Lleap.Common.Logger;

namespace DaltaRix.Tools.ConnectionTools.DaltaRix.Tools {
    public class LLEAPTool : WifiConnectionToolBase {
        /// <summary>
        /// Both methods search this list in order and take the first match.
        /// </summary>
        List<LLEAPClient> _clients;

        public LLEAPTool() {
        }

        public void SetLLEAPClients(List<LLEAPClient> list) {
            _clients = list;

        }
        public override ReturnValue SetWifi(string ip, string hostname, string ssid, string user, string pass) {
            try {
                LLEAPClient client = null;
                foreach (LLEAPClient lclient in _clients) {
                    if (!string.IsNullOrEmpty(lclient.IPList) && lclient.IPList.Contains(ip)) {
                        client = lclient;
                        break;
                    }
                }
                if (client != null) {
                    if (string.IsNullOrEmpty(client.IP)) {
                        // Picks an address by pinging only when the client has none yet.
                        client.PingToFindBestIP(true);
                    }

                    // An empty ssid means clear the wifi; a null ssid falls through to SetWifi. A
                    // ClearWifi failure is swallowed so the state is still reported.
                    if (ssid == "") {
                        try {
                            client.ClearWifi();
                        } catch {

                        }
                    }
                    else {
                        client.SetWifi(ssid, pass);
                    }
                }
                // The result always comes from GetWifi, even when no client matched.
                return GetWifi(ip, hostname);
            } catch (Exception) {

            }
            return null;
        }

        public override ReturnValue GetWifi(string ip, string hostname) {
            try {
                LLEAPClient client = null;
                foreach (LLEAPClient lclient in _clients) {
                    // Unlike SetWifi, this also matches on exact IP equality; && binds tighter
                    // than ||.
                    if (!string.IsNullOrEmpty(lclient.IPList) && lclient.IPList.Contains(ip) ||
                        lclient.IP == ip) {
                        client = lclient;
                        break;
                    }
                }
                bool hasWifi = false;
                if (client != null) {
                    // Overwrites the client's IP with the requested one before refreshing, so the
                    // status is read from that address.
                    client.IP = ip;
                    Log.Info("UpdateNetworkStatus for " + client.IP);
                    client.UpdateNetworkStatus();
                    // The client counts as connected only if the refresh left a non-empty SSID.
                    hasWifi = !string.IsNullOrEmpty(client.SSID);
                }
                string ssid = "";
                ReturnValue res = new ReturnValue();
                res.values = new List<ReturnValue.KeyValuePair<string, string>>();
                int signal = -1;
                // An ip that matches no client is reported as having no wifi interface.
                if (client == null || !client.HasWifiInterface) {
                    Log.Info("No wifi interface found");
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_Available, false.ToString()));
                    return res;
                }
                else {
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_Available, true.ToString()));
                }

                if (hasWifi) {
                    ssid = client.SSID;
                    signal = client.WiFiStrengthPercent;
                    // Connected, Connecting (always false), Signal and SSID are added in the same
                    // order in both branches. When not connected, Signal is "-1" and SSID is
                    // empty.
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_Connected, hasWifi.ToString()));
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_Connecting, false.ToString()));
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_Signal, signal.ToString()));
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_SSID, ssid));
                    return res;
                }
                else {
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_Connected, false.ToString()));
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_Connecting, false.ToString()));
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_Signal, "-1"));
                    res.values.Add(new ReturnValue.KeyValuePair<string, string>(Data_Wifi_SSID, ""));
                    return res;
                }
            } catch (Exception) {

            }
            return null;
        }
    }
}
