/*
 * Hosts the device setup view model in a window. The constructor builds the view model with this
 * window as its owner and makes it the DataContext, and Start, Stop and the two read-only
 * properties pass straight through to it. Show is hidden with new so that callers holding this
 * type also activate and focus the window.
 */
using Lleap.Ui.Base.Bases.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lleap.Ui.Base.Resources.Life;
using Lleap.Ui.Base.Resources.Life.WPFComponents;
using System.Windows.Threading;
using DaltaRix.SimulatorDiscovery;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;

namespace DaltaRix.Startup.DeviceSetup
{
    /// <summary>
    /// Interaction logic for DeviceSetupWindow.xaml
    /// </summary>
    public partial class DeviceSetupWindow : LleapBaseWindow
    {
        #region Variables
        private DeviceSetupViewModel _viewmodel;
        private DaltaRix.Wizard.WizardStep _wizardStep;

        public SimulatorDiscoveryManager DiscoveryManager
        { get
            {
                return _viewmodel.DiscoveryManager;
            }
        }

        public SimulatorViewModel SimulatorSelection
        {
            get
            {
                return _viewmodel.SimulatorSelection;
            }
        }

        #endregion Variables

        #region Constructor
        public DeviceSetupWindow(DaltaRix.Wizard.WizardStep step, LleapEventHubHandlerService lleapEventHubHandlerService) : base(lleapEventHubHandlerService)
        {
            InitializeComponent();
            _wizardStep = step;
            _viewmodel = new DeviceSetupViewModel(step, this, lleapEventHubHandlerService);
            DataContext = _viewmodel;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Because this uses new rather than override, a call through a base-typed reference skips
        /// Activate and Focus.
        /// </summary>
        public new void Show()
        {
            base.Show();
            this.Activate();
            this.Focus();
        }

        public void Start()
        {
            _viewmodel.Start();
        }

        public void Stop()
        {
            _viewmodel.Stop();
        }
        #endregion Methods

        /// <summary>
        /// Hides the settings menu that SettingsCommand opened once the pointer leaves it.
        /// </summary>
        private void SettingsMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            _viewmodel.IsSettingsMenuShown = false;
        }
    }
}
