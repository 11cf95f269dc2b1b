/*
 * Code-behind for a drop-down device choice control; it does nothing beyond loading its XAML
 * through InitializeComponent.
 */
using Lleap.Ui.Base.Bases.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace DaltaRix.Startup.DeviceSetup
{
    /// <summary>
    /// Interaction logic for DropDownDeviceChoice.xaml
    /// </summary>
    public partial class DropDownDeviceChoice : LleapBaseSpecialIotUserControl
    {
        public DropDownDeviceChoice()
        {
            InitializeComponent();

        }
    }
}
