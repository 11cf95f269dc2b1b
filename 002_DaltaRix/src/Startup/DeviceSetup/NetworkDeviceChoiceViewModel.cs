/*
 * Lists the Wi-Fi networks reported by a WLAN network list as drop-down choices, keeps that list
 * in step on each Tick, and mirrors the selected network in the row's status, name and connection
 * properties. Tick gathers networks and adapter states on the calling thread, then merges, orders
 * and selects items on the UI thread. Choosing an unconnected network starts a connection either
 * through an external selector process or through BeginConnect, which may ask for a password.
 * While a connection is under way the lock-guarded _isPerformingConnection flag makes Tick return
 * early, and the paths that finish a connection clear it again.
 */
using DaltaRix.Tools;
using DaltaRix.Wlan;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using Lleap.Ui.Base.Resources.Life;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace DaltaRix.Startup.DeviceSetup
{
    public class NetworkDeviceChoiceViewModel : DropDownDeviceChoiceViewModel
    {
        /// <summary>
        /// Handed on to the password window and used nowhere else here.
        /// </summary>
        private readonly LleapEventHubHandlerService _lleapEventHubHandlerService;
        /// <summary>
        /// Created once by the constructor from WlanFactory; both the constructor's rescan task and
        /// every Tick enumerate its available networks.
        /// </summary>
        private readonly IWlanNetworkList _networkList;
        private bool _hasWifi;
        /// <summary>
        /// May be null; when set, it gets the wait cursor during selector runs and owns the
        /// password window.
        /// </summary>
        private readonly Window _owner;
        /// <summary>
        /// True from the start of a connection attempt until it finishes; it is read and written
        /// only under _isPerformingConnectionLock, because the setter, Tick, background tasks and
        /// dispatcher callbacks reach it from different threads.
        /// </summary>
        private bool _isPerformingConnection;
        private readonly object _isPerformingConnectionLock = new object();
        private WifiItem _wifiSelection;
        /// <summary>
        /// Optional; it is invoked after a selector process exits and, from a background task, when
        /// Tick sees the shown network name or connected state change.
        /// </summary>
        private readonly Action _networkChangedCallback;
        /// <summary>
        /// The single instance returned by ItemChoices, so the bound drop-down keeps one
        /// collection; Tick changes it only inside its UI-thread delegate.
        /// </summary>
        private readonly ObservableCollection<object> _itemChoices = new ObservableCollection<object>();

        public bool HasWifi
        {
            get { return _hasWifi; }
            set { _hasWifi = value; NotifyPropertyChanged(() => HasWifi); }
        }

        public WifiItem WifiSelection
        {
            get
            {
                return _wifiSelection;
            }
            set
            {
                // Two nulls, or two items that are Equal, end here without notification, so
                // reassigning the same network during Tick neither re-raises events nor restarts a
                // connection.
                if ((value == null && _wifiSelection == null) || value != null && _wifiSelection != null && value.Equals(_wifiSelection))
                {
                    return;
                }
                _wifiSelection = value;
                NotifyPropertyChanged(() => WifiSelection);
                // ItemSelection reads WifiSelection, so both are announced.
                NotifyPropertyChanged(() => ItemSelection);
                // Only an item whose network exists and is not yet connected starts a connection;
                // a null or already connected item just changes the selection.
                if (value != null && value.Network != null && !value.Network.IsConnected)
                {
                    // The cursor is captured before the wait cursor is set, so the background task
                    // can put it back.
                    Cursor oldCursor = _owner?.Cursor;

                    lock (_isPerformingConnectionLock)
                    {
                        _isPerformingConnection = true;

                        // Change cursor while connecting
                        if (_owner != null)
                        {
                            _owner.Cursor = Cursors.Wait;
                        }
                    }

                    // A returned process means an external selector handles the connection; a null
                    // process falls back to BeginConnect below.
                    Process selectorProcess = SelectSimulatorViewModel.WlanSelect("\"/select:" + value.Network.Name + "\"");
                    if (selectorProcess != null)
                    {
                        // The wait runs on a background task so the setter returns at once; after
                        // the process exits, the flag is cleared before Tick, since Tick returns
                        // early while it is set, and the callback follows the refresh.
                        new System.Threading.Tasks.Task(() =>
                        {
                            try
                            {
                                selectorProcess.WaitForExit();
                                selectorProcess.Dispose();

                                lock (_isPerformingConnectionLock)
                                {
                                    _isPerformingConnection = false;
                                }

                                Tick();
                                if (_networkChangedCallback != null)
                                {
                                    _networkChangedCallback();
                                }
                            }
                            catch (Exception e)
                            {
                                Log.Error(e, "Error when trying to select network");
                            }

                            // The cursor is restored through the owner's dispatcher because this
                            // runs on a worker thread; it sits outside the try, so it also runs
                            // when waiting or refreshing threw.
                            if (_owner != null && _owner.Dispatcher != null)
                            {
                                _ = _owner.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    _owner.Cursor = oldCursor;
                                }));
                            }
                        }).Start();
                    }
                    else
                    {
                        // Without a selector process, the status is reset and BeginConnect
                        // attempts the connection in-process.
                        Status = DeviceStatus.Undefined;
                        BeginConnect(WifiSelection);
                    }
                }
            }
        }

        public override ObservableCollection<object> ItemChoices
        {
            get { return _itemChoices; }
        }

        public override object ItemSelection
        {
            get { return WifiSelection; }
            // Anything that is not a WifiItem, including null, becomes a null selection, which the
            // WifiSelection setter treats as no connection request.
            set
            {
                WifiSelection = value as WifiItem;
                NotifyPropertyChanged(() => ItemSelection);
            }
        }

        public NetworkDeviceChoiceViewModel(Window owner, Action networkChangedCallback, LleapEventHubHandlerService lleapEventHubHandlerService)
        {
            _lleapEventHubHandlerService = lleapEventHubHandlerService;
            _networkChangedCallback = networkChangedCallback;
            _networkList = WlanFactory.CreateWlanNetworkList();
            NetworkTypeName = DaltaRix.Resources.Texts.DeviceSetup_NetworkUnknown;
            ConnectionStatusName = DaltaRix.Resources.Texts.DeviceSetup_NetworkChecking;

            _owner = owner;

            // Rescans are only requested here, on a background task so the constructor does not
            // wait on the WLAN calls; each network's failure is logged separately, so one bad
            // network does not stop the others.
            new System.Threading.Tasks.Task(() =>
            {
                try
                {
                    foreach (var n in _networkList.GetAvailableNetworks(out _))
                    {
                        try
                        {
                            n.Rescan();
                        }
                        catch (Exception e)
                        {
                            Log.Error(e, "Exception while triggering rescan");
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Exception while triggering rescan");
                }
            }).Start();
        }

        public override void Tick()
        {
            // While a connection is being made, Tick skips the whole refresh, so the list and
            // status stay as the connection path left them until the flag is cleared.
            lock (_isPerformingConnectionLock)
            {
                if(_isPerformingConnection)
                {
                    return;
                }
            }

            // The culture is updated before any localized text is read in the UI delegate.
            Tools.Tools.UpdateUICulture();

            WifiItem selectedWifi = null;
            List<WifiItem> wifiItems = new List<WifiItem>();
            bool wifiIsConnected = false;

            try
            {
                foreach (var n in _networkList.GetAvailableNetworks(out _))
                {
                    try
                    {
                        n.Rescan();
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Exception while triggering rescan");
                    }

                    // Every reported network becomes a fresh WifiItem; the UI delegate matches
                    // these against existing choices by Equals and adds only the ones not already
                    // listed.
                    wifiItems.Add(new WifiItem(n, false, null));

                    if (n.IsConnected)
                    {
                        lock (_isPerformingConnectionLock)
                        {
                            // When not connecting, each connected network replaces the previous
                            // one, so with two connected networks the later one in enumeration
                            // becomes the selection; while connecting, the first one found is
                            // kept.
                            if (selectedWifi == null || !_isPerformingConnection)
                            {
                                selectedWifi = new WifiItem(n, false, null);
                            }
                        }
                        wifiIsConnected = true;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Info("Error iterating interfaces: " + e);
            }

            if (!wifiIsConnected)
            {
                selectedWifi = null;
            }

            bool hasWifi = selectedWifi != null;
            bool isLANConnected = false;
            string lanName = "";
            bool isWifiConnected = selectedWifi != null && selectedWifi.Network != null && selectedWifi.Network.IsConnected;

            try
            {
                // Any 802.11 adapter marks Wi-Fi as present even when the network list reported
                // nothing; the first other adapter that is Up and has IPv4 traffic in both
                // directions counts as the wired connection.
                foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    {
                        hasWifi = true;
                        if (!isWifiConnected && 
                            ni.OperationalStatus == OperationalStatus.Up &&
                            ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                            ni.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                            ni.GetIPv4Statistics().BytesSent > 0 &&
                            ni.GetIPv4Statistics().BytesReceived > 0)
                        {
                            // It's connected at the OS level, so we consider the network connected
                            
                            lock (_isPerformingConnectionLock)
                            {
                                if (!_isPerformingConnection)
                                {
                                    isWifiConnected = true;
                                }
                            }
                        }
                    }
                    else if(
                            !isLANConnected && 
                            ni.OperationalStatus == OperationalStatus.Up &&
                            ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                            ni.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                            ni.GetIPv4Statistics().BytesSent > 0 &&
                            ni.GetIPv4Statistics().BytesReceived > 0
                            )
                    {
                        isLANConnected = true;
                        lanName = ni.Name;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Error iterating interfaces");
            }

            WifiItem lanItem = null;

            // Everything below touches bound properties and _itemChoices, so it runs on the UI
            // thread using the values captured above.
            Tools.Tools.RunOnUIThread(new Action(() =>
            {
                try
                {
                    // Name and connected state are snapshotted first, so the callback at the end
                    // fires only on a change.
                    string oldWifiName = NetworkName;
                    bool wasConnected = IsConnected;

                    HasWifi = hasWifi;
                    foreach (var w in wifiItems)
                    {
                        bool found = false;
                        foreach (var choice in ItemChoices)
                        {
                            // A matching existing choice is updated in place rather than replaced,
                            // so the bound object and the drop-down selection keep their identity.
                            if ((choice as WifiItem).Equals(w))
                            {
                                found = true;
                                (choice as WifiItem).Network = w.Network;
                                (choice as WifiItem).LANConnected = w.LANConnected;
                                (choice as WifiItem).UpdateStatus();
                                break;
                            }
                        }
                        if (!found)
                        {
                            WifiItem w1 = w;
                            // Signal strengths above 100, and items without a network, rank as
                            // int.MaxValue, ahead of every measured value.
                            int w1Best = int.MaxValue;
                            if (w1.Network != null && w1.Network.GetSignalStrength() <= 100)
                            {
                                w1Best = w1.Network.GetSignalStrength();
                            }
                            int i = -1;

                            bool inserted = false;

                            // The new item goes in front of the first existing choice it ranks
                            // above, otherwise at the end. Example: choices at 80 and 50 and a new
                            // item at 60 give 60 vs 80 (not greater), then 60 vs 50 (greater), so
                            // it is inserted at index 1, giving 80, 60, 50.
                            foreach (var choice in ItemChoices)
                            {
                                i++;

                                // A comparison that throws is swallowed, and that existing choice
                                // is simply passed over.
                                try
                                {
                                    int r = 0;
                                    WifiItem w2 = choice as WifiItem;
                                    int w2Best = int.MaxValue;
                                    if (w2.Network != null && w2.Network.GetSignalStrength() <= 100)
                                    {
                                        w2Best = w2.Network.GetSignalStrength();
                                    }

                                    if (w1Best != w2Best)
                                    {
                                        r = w1Best.CompareTo(w2Best);
                                    }
                                    else if (w1.Network == null)
                                    {
                                        r = 0;
                                    }
                                    else
                                    {
                                        // Equal strengths fall back to the network names, and a
                                        // name that sorts later is placed in front; a new item
                                        // without a network never wins a tie.
                                        r = w1.Network.Name.CompareTo(w2.Network.Name);
                                    }
                                    if (r > 0)
                                    {
                                        inserted = true;
                                        _itemChoices.Insert(i, w);
                                        // Breaking right after the Insert keeps the foreach from
                                        // continuing over a collection it has just changed, which
                                        // would throw.
                                        break;
                                    }
                                }
                                catch
                                {

                                }
                            }

                            if (!inserted)
                            {
                                _itemChoices.Add(w);
                            }
                        }

                    }

                    // Stale choices are collected first and removed afterwards, because removing
                    // while enumerating the same collection would throw.
                    var removeList = new List<WifiItem>();
                    bool foundItem;
                    foreach (var choice in ItemChoices)
                    {
                        foundItem = false;
                        foreach (var w in wifiItems)
                        {
                            if ((choice as WifiItem).Equals(w))
                            {
                                foundItem = true;
                                break;
                            }
                        }
                        if (!foundItem)
                        {
                            removeList.Add(choice as WifiItem);
                        }
                    }
                    foreach (var r in removeList)
                    {
                        ItemChoices.Remove(r);
                    }

                    // The selection is set to the instance already in the list, not to the fresh
                    // selectedWifi, so it matches an item the drop-down holds; an Equal current
                    // selection makes the setter return early.
                    foreach (var choice in _itemChoices)
                    {
                        if (selectedWifi != null && selectedWifi.Equals(choice as WifiItem))
                        {
                            ItemSelection = choice as WifiItem;
                            break;
                        }
                    }

                    if (selectedWifi == null && isLANConnected)
                    {
                        // There's a LAN connection, so select the corresponding LAN item
                        foreach (var choice in _itemChoices)
                        {
                            if (lanItem != null && lanItem.Equals(choice as WifiItem))
                            {
                                selectedWifi = choice as WifiItem;
                                ItemSelection = choice as WifiItem;
                                break;
                            }
                        }
                    }

                    // With no connected network found, the selection is cleared, which never
                    // starts a connection.
                    if (selectedWifi == null)
                    {
                        ItemSelection = null;
                    }
                    
                    // The displayed texts and status follow WifiSelection, and in both branches
                    // Status reads Undefined while a connection is under way.
                    if (WifiSelection == null)
                    {
                        lock (_isPerformingConnectionLock)
                        {
                            Status = _isPerformingConnection || lanItem == null ? DeviceStatus.Undefined : DeviceStatus.ConnectionFailure;
                        }
                        NetworkTypeName = Resources.Texts.DeviceSetup_NoNetwork;
                        NetworkName = Resources.Texts.DeviceSetup_NoNetwork;
                        IsConnected = false;
                        RequiresUsername = false;
                    }
                    else
                    {
                        lock (_isPerformingConnectionLock)
                        {
                            Status = _isPerformingConnection ? DeviceStatus.Undefined : WifiSelection.Status;
                        }
                        NetworkTypeName = WifiSelection.NetworkTypeName;
                        ConnectionStatusName = WifiSelection.ConnectionStatusName;
                        NetworkName = WifiSelection.Name;
                        // This branch dereferences WifiSelection.Network, so a selected item is
                        // expected to carry a network.
                        IsConnected = WifiSelection.Network.IsConnected;
                        WifiSelection.UpdateStatus();
                        RequiresUsername = WifiSelection.NeedsUsername;
                    }

                    // The callback runs on a background task, off the UI thread, and only when the
                    // name or connected state differs from the snapshot, so an unchanged poll
                    // raises nothing.
                    if (_networkChangedCallback != null)
                    {
                        if (NetworkName != oldWifiName || IsConnected != wasConnected)
                        {
                            new System.Threading.Tasks.Task(() =>
                            {
                                _networkChangedCallback();
                            }).Start();
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Error when trying to update GUI in network device group");
                }

            }));
        }

        /// <summary>
        /// Tries to connect to the given item on a background task, first without a password and,
        /// if that fails and the network needs one, after asking for it in a modal window. The flag
        /// is set before the task starts, so any Tick in between returns early.
        /// </summary>
        private void BeginConnect(WifiItem wifi)
        {
            lock (_isPerformingConnectionLock)
            {
                _isPerformingConnection = true;
            }

            new System.Threading.Tasks.Task(() =>
            {
                try
                {
                    // Status texts on the item are changed through the window dispatcher, since
                    // this code runs on a worker thread.
                    Tools.Tools.WindowDispatcher.BeginInvoke(new Action(() =>
                    {
                        wifi.Status = DeviceStatus.Undefined;
                        wifi.ConnectionStatusName = DaltaRix.Resources.Texts.DeviceSetup_Connecting;
                    }));


                    // A false result is turned into an exception, so it takes the same password
                    // path as a thrown error.
                    if (!wifi.Network.BeginConnect(null))
                    {
                        throw new Exception();
                    }

                    // Fixed wait for the connection to settle; the flag is then cleared, connected
                    // or not, so Tick shows the result.
                    Thread.Sleep(5000);

                    lock (_isPerformingConnectionLock)
                    {
                        _isPerformingConnection = false;
                    }
                    Tick();
                }
                catch (Exception e1)
                {
                    Log.Info(e1, "Failed to connect with default password");

                    // If the network needs no password, the flag is just cleared and no Tick
                    // follows; otherwise the dialog runs on the UI thread.
                    if (wifi.Network.NeedsPassword)
                    {
                        _ = Tools.Tools.WindowDispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                // ShowDialog blocks this dispatcher callback until the window
                                // closes; an empty or missing password counts as cancelling.
                                PasswordWindow pw = new PasswordWindow(_owner, _lleapEventHubHandlerService);
                                _ = pw.ShowDialog();

                                if (!string.IsNullOrEmpty(pw.Password))
                                {
                                    try
                                    {
                                        Tools.Tools.WindowDispatcher.BeginInvoke(new Action(() =>
                                        {
                                            wifi.Status = DeviceStatus.Undefined;
                                            wifi.ConnectionStatusName = DaltaRix.Resources.Texts.DeviceSetup_Connecting;
                                        }));

                                        // A failed or refused attempt with the password is only
                                        // logged; the delayed task below still clears the flag and
                                        // refreshes.
                                        if (!wifi.Network.BeginConnect(pw.Password))
                                        {
                                            throw new Exception("Connect fail");
                                        }
                                    }
                                    catch (Exception e2)
                                    {
                                        Log.Info(e2, "Failed to connect with password");
                                    }
                                }
                                else
                                {
                                    // On cancel, the flag is cleared, the selection dropped and
                                    // Tick run at once, and the return skips the delayed refresh
                                    // task.
                                    lock (_isPerformingConnectionLock)
                                    {
                                        _isPerformingConnection = false;
                                    }
                                    WifiSelection = null;
                                    Tick();
                                    return;
                                }
                            }
                            catch (Exception e3)
                            {
                                Log.Info(e3, "Failed to start password window");
                            }

                            // Reached after a password attempt, successful or not, or after the
                            // window failed to open; it waits the same five seconds, clears the
                            // flag and refreshes.
                            new System.Threading.Tasks.Task(() =>
                            {
                                Thread.Sleep(5000);

                                lock (_isPerformingConnectionLock)
                                {
                                    _isPerformingConnection = false;
                                }

                                Tick();
                            }).Start();
                        }));
                    }
                    else
                    {
                        lock (_isPerformingConnectionLock)
                        {
                            _isPerformingConnection = false;
                        }
                    }
                }
            }).Start();
        }
    }
}
