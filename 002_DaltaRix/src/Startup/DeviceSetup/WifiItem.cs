/*
 * A bindable list entry that wraps a wireless network, or the wired connection when no network
 * object is given. UpdateStatus works out the type text, the connection text and the Present/Lost
 * status from the wrapped network and the LAN flag. It must be run again after either of these
 * changes, because neither setter calls it. Name, signal step and the password needs are computed
 * on each read.
 */
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using DaltaRix.Resources;
using DaltaRix.Wlan;
using Lleap.Ui.Base.Bases;
using Lleap.Ui.Base.Resources.Life;

namespace DaltaRix.Startup.DeviceSetup;

public class WifiItem : PropertyChangedBase
{
    private string _networkTypeName = "";

    private string _connectionStatusName = "";

    private string _lanName = "";

    private IWlanNetwork _network;

    private DeviceStatus _status;

    public IWlanNetwork Network
    {
        get { return _network; }
        set
        {
            _network = value;
            NotifyPropertyChanged(() => Network);
        }
    }

    public string NetworkTypeName
    {
        get { return _networkTypeName; }
        set
        {
            _networkTypeName = value;
            NotifyPropertyChanged(() => NetworkTypeName);
        }
    }

    public string ConnectionStatusName
    {
        get { return _connectionStatusName; }
        set
        {
            _connectionStatusName = value;
            NotifyPropertyChanged(() => ConnectionStatusName);
        }
    }

    public DeviceStatus Status
    {
        get { return _status; }
        set
        {
            _status = value;
            NotifyPropertyChanged(() => Status);
        }
    }

    /// <summary>
    /// For a wired item, the name falls back from the machine's domain name, to the name passed in,
    /// to the generic wired-network text.
    /// </summary>
    public string Name
    {
        get
        {
            if (_network == null)
            {
                string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                if (!string.IsNullOrEmpty(domainName))
                {
                    return domainName;
                }
                if (!string.IsNullOrEmpty(_lanName))
                {
                    return _lanName;
                }
                return Texts.DeviceSetup_WiredNetwork;
            }
            return _network.Name;
        }
    }

    public bool LANConnected { get; set; }

    public int SignalStrengthStep
    {
        get
        {
            if (_network == null)
            {
                // Wired items report the highest possible step.
                return int.MaxValue;
            }
            // Integer division turns strength into steps: a strength of 60 gives (60 + 15) / 25 =
            // 3, and 10 gives 1.
            return (_network.GetSignalStrength() + 15) / 25;
        }
    }

    public bool NeedsPassword
    {
        get
        {
            if (Network == null)
            {
                return false;
            }
            return Network.NeedsPassword;
        }
    }

    public bool NeedsUsername
    {
        get
        {
            if (Network == null)
            {
                return false;
            }
            return Network.NeedsUsername;
        }
    }

    /// <summary>
    /// Wired entries are the ones built with a null network.
    /// </summary>
    public bool IsLAN => _network == null;

    public WifiItem(IWlanNetwork net, bool LANConnectionStatus = false, string lanName = null)
    {
        _lanName = lanName;
        LANConnected = LANConnectionStatus;
        // Assigned after the LAN fields, so UpdateStatus below sees the full state.
        Network = net;
        UpdateStatus();
    }

    public override bool Equals(object obj)
    {
        WifiItem wifiItem = obj as WifiItem;
        if (wifiItem == null)
        {
            return false;
        }
        // Any two wired items are equal, and wireless items match by network name alone.
        return Network == null && wifiItem.Network == null || (Network != null && wifiItem.Network != null && Network.Name == wifiItem.Network.Name);
    }

    public void UpdateStatus()
    {
        if (_network == null)
        {
            NetworkTypeName = Texts.DeviceSetup_WiredNetwork;
            ConnectionStatusName = (LANConnected ? Texts.DeviceSetup_Connected : null);
        }
        else
        {
            NetworkTypeName = (_network.NeedsPassword ? Texts.DeviceSetup_SecuredNetwork : Texts.DeviceSetup_OpenNetwork);
            ConnectionStatusName = (_network.IsConnected ? Texts.DeviceSetup_Connected : null);
        }
        // LANConnected counts even for a wireless item, so such an item can be Present when its
        // network is not connected.
        Status = ((LANConnected || (_network != null && _network.IsConnected)) ? DeviceStatus.Present : DeviceStatus.Lost);
        // SignalStrengthStep is a computed property, so its change has to be announced here by
        // hand.
        NotifyPropertyChanged(() => SignalStrengthStep);
    }
}
