/*
 * Holds the bindable state of one device choice on the setup screen, adding network, connection
 * and signal details plus enable and username flags to the inherited Status. Each setter stores
 * its value and raises a change notification. IsEnabled and RequiresUsername notify only when the
 * value really differs, so assigning the same value again raises nothing.
 */
using Lleap.Ui.Base.Bases;
using Lleap.Ui.Base.Resources;
using Lleap.Ui.Base.Resources.Life;
using DaltaRix.Resources;
using DaltaRix.SimulatorDiscovery;
using Lleap.Ui.Base.Tools;

namespace DaltaRix.Startup.DeviceSetup
{
    /// <summary>
    /// Choice of device in device setup
    /// </summary>
    public class DeviceChoiceViewModel : DeviceStatusViewModel
    {
        private string _networkName = "";
        private string _networkTypeName = "";
        private string _connectionStatusName = "";
        /// <summary>
        /// Starts at 0, and the setter accepts any int with no range check, so the meaning and
        /// limits of a step are left to the code that sets and displays it.
        /// </summary>
        private int _signalStrengthStep = 0;
        private bool _isWifiConnected = false;
        /// <summary>
        /// Choices start enabled until something turns them off.
        /// </summary>
        private bool _isEnabled = true;
        private bool _requiresUsername = false;

        public string NetworkName
        {
            get
            {
                return _networkName;
            }

            set
            {
                // Notifies on every assignment, even when the value is unchanged, unlike IsEnabled
                // and RequiresUsername below.
                _networkName = value;
                this.NotifyPropertyChanged(() => NetworkName);
            }
        }

        public string NetworkTypeName
        {
            get
            {
                return _networkTypeName;
            }

            set
            {
                _networkTypeName = value;
                this.NotifyPropertyChanged(() => NetworkTypeName);
            }
        }

        public string ConnectionStatusName
        {
            get
            {
                return _connectionStatusName;
            }

            set
            {
                _connectionStatusName = value;
                this.NotifyPropertyChanged(() => ConnectionStatusName);
            }
        }

        public int SignalStrengthStep
        {
            get
            {
                return _signalStrengthStep;
            }

            set
            {
                _signalStrengthStep = value;
                this.NotifyPropertyChanged(() => SignalStrengthStep);
            }
        }

        public bool IsWifiConnected
        {
            get
            {
                return _isWifiConnected;
            }

            set
            {
                _isWifiConnected = value;
                this.NotifyPropertyChanged(() => IsWifiConnected);
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                // Compared before the store because the old value is gone after it; for example,
                // setting true while already true leaves changed false and raises no notification.
                bool changed = (_isEnabled != value);
                _isEnabled = value;
                if (changed)
                    this.NotifyPropertyChanged(() => IsEnabled);
            }
        }

        public bool RequiresUsername
        {
            get
            {
                return _requiresUsername;
            }

            set
            {
                // Same compare-then-store pattern as IsEnabled, so repeated equal assignments stay
                // silent.
                bool changed = (_requiresUsername != value);
                _requiresUsername = value;
                if (changed)
                    this.NotifyPropertyChanged(() => RequiresUsername);
            }
        }
    }
}
