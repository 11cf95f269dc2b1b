/*
 * Code-behind for a user control whose constructor only loads the layout declared in its XAML.
 */
using Lleap.Ui.Base.Bases.UserControls;
using Lleap.Ui.Base.Resources.Life;
using System.Windows.Controls;

namespace DaltaRix.Startup.DeviceSetup
{
    public partial class NetworkDeviceChoice : LleapBaseSpecialIotUserControl
    {
        public NetworkDeviceChoice()
        {
            InitializeComponent();
        }        
    }
}
