/*
 * View model for the add-device entry; it shows only a display name, which the constructor fills
 * with the localized add-device text.
 */
using DaltaRix.Tools;
using Lleap.Ui.Base.Resources.Life;

namespace DaltaRix.Startup.DeviceSetup
{
    public class ExtraDevicesChoiceViewModel : DeviceStatusViewModel
    {
        protected string _displayName = "";

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; NotifyPropertyChanged(() => DisplayName); }
        }


        public ExtraDevicesChoiceViewModel() 
        {
            DisplayName = Resources.Texts.DeviceSetup_AddDevice;
        }
    }
}
