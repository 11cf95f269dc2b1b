/*
 * Lists a hosted network as an entry in the WLAN selection list, with its title and name taken
 * from the constructor and its other text and image fixed.
 */
using System;
using System.Windows.Media.Imaging;
using DaltaRix.Resources;

namespace DaltaRix.WLAN
{
    class WlanHostedNetworkSelectItem : WlanSelectItem
    {
        private string _name;

        /// <summary>
        /// Passes null for the first two base arguments and keeps only the click action, which gets
        /// this item.
        /// </summary>
        public WlanHostedNetworkSelectItem(string aName, Action<WlanSelectItem> clickAction) : base(null, null, clickAction)
        {
            _name = aName;
        }

        public override string Title
        {
            get { return _name; }
        }

        /// <summary>
        /// Returns the same string as Title.
        /// </summary>
        public override string Name
        {
            get { return _name; }
        }
        public override string SubTitle
        {
            get { return Texts.HostedNetworkListItemSubTitle; }
        }

        public override string Tip
        {
            get { return Texts.HostedNetworkListItemTip; }
        }

        public override string TypeDescription
        {
            get { return Texts.HostedNetworkListItemTypeDescription; }
        }

        public override BitmapImage ImageSource
        {
            get
            {
                // The format always yields Resources\network_hostednetwork.png, so every
                // hosted-network item asks GetImage for the same image.
                return GetImage(string.Format(@"Resources\network_{0}.png","hostednetwork"));
            }
        }
    }
}
