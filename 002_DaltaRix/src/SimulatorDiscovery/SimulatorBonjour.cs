/*
 * Discovers simulators by polling NetClientManager's mDNS discovery every half second and mirrors
 * the results into a dictionary keyed by full service name. Connect clears that dictionary and
 * restarts the poll timer. Disconnect stops the timer and turns discovery off, and ServiceList
 * hands out copies. Timer ticks run on pool threads, so the dictionary, the timer swap and each
 * poll are serialized by locking on the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using DaltaRix.Resources;
using MDNSServices;
using NetClientLib;
using System.Windows;
using Timer = System.Timers.Timer;


namespace DaltaRix.SimulatorDiscovery
{
    public class SimulatorBonjour : BonjourBase
    {
        /// <summary>
        /// Replaced on every start and set to null on stop; ticks compare their sender with it to
        /// detect stale timers.
        /// </summary>
        private Timer _pollTimer = null;
        private Dictionary<string, MDNSServiceItem> _list = new Dictionary<string, MDNSServiceItem>();

        public override bool Connect(Window window = null)
        {
            try
            {
                // Clearing first makes the first poll compare against an empty list, so any
                // service it discovers raises Changed.
                lock (_list) _list.Clear();
                if (_pollTimer!=null)
                    StopTimer();
                StartTimer();
                return true;
            }
            catch (Exception e)
            {
                Tools.Log.Info(e, Texts.BonjourException);
                ShowMessageBox(Texts.BonjourException + string.Format(": {0}", e), Texts.BonjourService, window, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            return false;
        }

        public override void Disconnect()
        {
            try
            {
                // Under the lock, so a running tick cannot turn discovery back on afterwards.
                lock (_list)
                {
                    StopTimer();
                    NetClientManager.sGet().UpdateMDNSDiscovery(false);
                }
            }
            catch (Exception e)
            {
                Tools.Log.Info(e, "Disconnecting from Bonjour failed");
            }
        }

        private void StartTimer()
        {
            _pollTimer = new Timer();
            _pollTimer.Interval = 500; // 0.5 sec
            _pollTimer.Elapsed += _pollTimer_Tick;
            _pollTimer.Start();
            
            // Runs one poll right away on the calling thread; the null sender skips the
            // stale-timer check in the tick.
            _pollTimer_Tick(null,null);
        }

        private void StopTimer()
        {
            if (_pollTimer != null)
            {
                _pollTimer.Stop();
                // Nulling the field lets an Elapsed already queued for this timer recognise itself
                // as stale.
                _pollTimer = null;
            }
        }

        /// <summary>
        /// Flattens the list into one string of the form key:FullName,HostName,txt. per item, with
        /// the TXT bytes decoded as UTF-8. It is used only to tell whether a poll changed anything.
        /// </summary>
        private string getListString( Dictionary<string, MDNSServiceItem> list)
        {
            string sum = "";
            foreach (var k in list.Keys)
            {
                sum += k + ":";
                var itm = list[k];
                sum += itm.FullName + "," + itm.HostName + "," + Encoding.UTF8.GetString(itm.TxtRecord) + ".";

            }
            return sum;
        }

        private void _pollTimer_Tick(object sender, EventArgs e)
        {

            lock (_list)
            {
                // A tick of a timer that was stopped meanwhile does nothing.
                if (sender != null && sender != _pollTimer)
                    return;
                // Snapshot taken before clearing, so the rebuilt list can be compared with it
                // below.
                var oldList = getListString(_list);
                _list.Clear();
                    // Passing true keeps discovery enabled; a null result leaves the list empty.
                    var list = NetClientManager.sGet().UpdateMDNSDiscovery(true);
                if (list != null)
                {
                    foreach (var itm in list)
                    {

                        var serviceItem = new MDNSServiceItem(itm.fullName, itm.hostName, 0, itm.port, itm.txtRecord);
                        foreach (var ip in itm.ipList)
                        {
                            serviceItem.AddOrUpdateAddress(new MDNSServiceItemLocation(System.Net.IPAddress.Parse(ip), null));
                        }
                        // Services whose ip list is empty are left out until a later poll reports
                        // an address.
                        if (serviceItem.Addresses.Count == 0)
                        {
                            // there is no IP address; ignoring
                            Tools.Log.Info("Skipping {0} because there is no IP address yet", itm.hostName);
                            continue;
                        }
                        // Keyed by full name, so a repeated name within one poll keeps the last
                        // entry.
                        _list[itm.fullName] = serviceItem;
                    }
                }

                var newList = getListString(_list);
                // Changed fires only when the content string differs, and it runs while the lock
                // is still held.
                if (!newList.Equals(oldList))
                    RaiseChanged();
            }
        }

        public override Dictionary<string, MDNSServiceItem> ServiceList
        {
            get
            {
                // Copying under the lock gives callers a dictionary that later polls will not
                // modify; the items themselves are shared.
                Dictionary<string, MDNSServiceItem> list = new Dictionary<string, MDNSServiceItem>();
                lock (_list)
                {

                    foreach (var k in _list.Keys)
                    {
                        list[k] = _list[k];
                    }
                }
                return list;
            }
        }

    }
}
