/*
 * Base for device choice view models: holds a DeviceStatus and raises a change notification on
 * every assignment, even when the value is unchanged.
 */
using Lleap.Ui.Base.Bases;
using Lleap.Ui.Base.Resources.Life;

namespace DaltaRix.Startup.DeviceSetup
{
    /// <summary>
    /// Status of device setup
    /// </summary>
    public class DeviceStatusViewModel : PropertyChangedBase
    {
        private DeviceStatus _status;
        public DeviceStatus Status
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;
                NotifyPropertyChanged(() => Status);
            }
        }
    }
}
