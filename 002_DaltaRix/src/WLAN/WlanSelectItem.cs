/*
 * Wraps one IWlanNetwork as a bindable item for a network selection list, combining the network's
 * state into display text, an icon and a tooltip. Choosing the item runs the callback passed to
 * the constructor with the item itself, leaving the caller to decide what selection means.
 * Connecting and deleting a profile are passed on to the wrapped network.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using DaltaRix.Tools;
using DaltaRix.Wlan;
using Lleap.Ui.Base.Bases;
using Lleap.Ui.Base.Tools;
using DaltaRix.Resources;

namespace DaltaRix.WLAN
{
    public class WlanSelectItem : PropertyChangedBase
    {
        IWlanNetwork network;
        IWlanNetworkList networkList;
        /// <summary>
        /// Callback run by SelectCommand with this item as its argument.
        /// </summary>
        Action<WlanSelectItem> select;
        
        public IWlanNetwork Network{get{return network;}}
        public IWlanNetworkList NetworkList{get{return networkList;}}

        private string _customSubTitle = null;
        bool subTitleIsColored = true;
        bool canConnect = true;
        
        public WlanSelectItem(IWlanNetworkList networkList, IWlanNetwork network, Action<WlanSelectItem> select)
        {
            this.network = network;
            this.networkList = networkList;
            this.select = select;
        }

        public string DefaultPassword
        {
            get
            {
                return network.DefaultPassword;
            }
        }

        public bool NeedsPassword
        {
            get
            {
                // A saved profile already holds credentials, so the password prompt is needed only
                // for a secured network with no profile.
                return network.NeedsPassword && !network.HasProfile;
            }
        }

        public bool HasProfile
        {
            get
            {
                return network.HasProfile;
            }
        }
        
        public bool BeginConnect(string password)
        {
            return network.BeginConnect(password);
        }
        
        protected static System.Windows.Media.Imaging.BitmapImage GetImage(string resource)
        {
            // UriSource only takes effect between BeginInit and EndInit; the URI is relative, so
            // it is resolved against the application's own location.
            System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            image.UriSource = new System.Uri(resource, System.UriKind.Relative);
            image.EndInit();
            return image;
        }
        
        public int TypeDescriptionMaxWidth{get{return 150;}}
        public string CustomSubTitle
        {
            get { return _customSubTitle; }
            set
            {
                _customSubTitle = value;
                NotifyPropertyChanged("CustomSubTitle");
                // SubTitle is computed from CustomSubTitle, so both bindings must be told to
                // refresh when it changes.
                NotifyPropertyChanged("SubTitle");
            }
        }
        
        public virtual string SubTitle
        {
            get
            {
                // Cases: connected with no custom text gives the full connected text; connected
                // with custom text "X" gives the short connected text, then ", X"; not connected
                // with "X" gives just "X"; neither gives an empty string.
                List<string> list = new List<string>();
                if (network.IsConnected)
                {
                    if (CustomSubTitle == null)
                        list.Add(Texts.Wlan_Connected);
                    else
                        list.Add(Texts.Wlan_ConnectedShort);
                }
                
                if (CustomSubTitle != null)
                    list.Add(CustomSubTitle);
                
                return string.Join(", ", list.ToArray());
            }
        }
        
        public bool SubTitleIsColored{get{return subTitleIsColored;}}
        
        public virtual string TypeDescription
        {
            get
            {
                // Networks of type Other show no type label; any other type shows its description
                // in parentheses.
                if (network.NetworkType == WlanNetworkType.Other)
                    return "";

                return "(" + Tools.Tools.GetDescription(network.NetworkType) + ")";
            }
        }

        public virtual System.Windows.Media.Imaging.BitmapImage ImageSource
        {
            get
            {
                // The icon file name comes from the lower-cased enum name, so
                // WlanNetworkType.Other maps to Resources\network_other.png, and each type needs a
                // matching image file.
                return GetImage(string.Format("Resources\\network_{0}.png", network.NetworkType.ToString().ToLower()));
            }
        }
        
        public bool CanClick{get{return true;}}
        public bool CanConnect{get{return canConnect;}}
        
        public virtual string Name
        {
            get
            {
                // A null, empty or whitespace-only network name is shown as the placeholder text
                // instead.
                if (string.IsNullOrWhiteSpace(network.Name))
                    return Texts.Wlan_NoName;
                
                return network.Name;
            }
        }
        
        public virtual string Title
        {
            get
            {
                return Name;
            }
        }
        
        public virtual string Tip
        {
            get
            {
                // Each line from the network's info list becomes one line of the tooltip.
                return string.Join(System.Environment.NewLine, network.GetInfo());
            }
        }
        
        void Select()
        {
            select(this);
        }
        
        public System.Windows.Input.ICommand SelectCommand
        {
            get
            {
                // Each read creates a new RelayCommand; the null second argument is passed with no
                // can-execute check supplied.
                return new RelayCommand((o) => Select(), null);
            }
        }
        
        public bool DeleteProfile()
        {
            try
            {
                // Any exception from the network is caught and logged at info level, and the
                // caller gets false instead.
                network.DeleteProfile();
                return true;
            }
            catch (Exception ex)
            {
                Log.Info(ex, "Unable to delete wireless profile");
            }
            return false;
        }
    }
}
