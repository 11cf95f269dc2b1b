/*
 * Base view model for a device row that offers a drop-down of choices. It holds display texts,
 * image, version and connection flags, and each setter stores its field and then raises change
 * notification so bound views refresh. The list, selection, close and main-button members are
 * virtual and return null here, and FilterComboBox and Tick do nothing, so subclasses supply the
 * list, the selection and any periodic refresh. The constructor starts every instance with the
 * unknown-network text as NetworkName.
 */
using DaltaRix.Tools;
using Lleap.Ui.Base.Resources.Life;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace DaltaRix.Startup.DeviceSetup
{
    public class DropDownDeviceChoiceViewModel : DeviceChoiceViewModel
    {
        protected string _displayName = "";
        protected string _typeDescription = "";
        /// <summary>
        /// Unlike the other text fields, _version has no initial value, so Version reads null until
        /// a subclass or caller sets it.
        /// </summary>
        protected string _version;
        protected string _imageSource = "";
        protected bool _canChoose = true;
        protected bool _isConnecting;
        protected bool _isConnected;
        protected bool _isMovingWifi;
        protected string _selectItemText = "";
        protected string _comboBoxFilterHint = "";
        protected string _comboBoxFilterText = "";
        protected bool _allowComboBoxFilter;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; NotifyPropertyChanged(() => DisplayName); }
        }

        public string TypeDescription
        {
            get { return _typeDescription; }
            set { _typeDescription = value; NotifyPropertyChanged(() => TypeDescription); }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; NotifyPropertyChanged(() => Version); }
        }

        public string ImageSource
        {
            get { return _imageSource; }
            set { _imageSource = value; NotifyPropertyChanged(() => ImageSource); }
        }

        public bool CanChoose
        {
            get { return _canChoose; }
            set { _canChoose = value; NotifyPropertyChanged(() => CanChoose); }
        }

        public string SelectItemText
        {
            get { return _selectItemText; }
            set { _selectItemText = value; NotifyPropertyChanged(() => SelectItemText); }
        }

        /// <summary>
        /// Besides its own notification, this also re-raises MainButtonCommand, so a subclass whose
        /// command getter depends on the connecting state has the binding read it again;
        /// IsConnected does the same for the connected state.
        /// </summary>
        public bool IsConnecting
        {
            get { return _isConnecting; }
            set
            {
                 _isConnecting = value;
                NotifyPropertyChanged(() => IsConnecting);
                NotifyPropertyChanged(() => MainButtonCommand);
            }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set { _isConnected = value; NotifyPropertyChanged(() => IsConnected);
                NotifyPropertyChanged(() => MainButtonCommand);
            }
        }

        public bool IsMovingWifi
        {
            get { return _isMovingWifi; }
            set { _isMovingWifi = value; NotifyPropertyChanged(() => IsMovingWifi); }
        }

        public virtual ICommand CloseCommand
        {
            get { return null; }
        }

        /// <summary>
        /// Null here; NetworkDeviceChoiceViewModel returns its own live collection and forwards
        /// ItemSelection to its Wi-Fi selection, while this base ItemSelection setter discards the
        /// value.
        /// </summary>
        public virtual ObservableCollection<object> ItemChoices
        {
            get { return null; }
        }

        public virtual object ItemSelection
        {
            get { return null; }
            set {  }
        }

        public string ComboBoxFilterHint
        {
            get { return _comboBoxFilterHint; }
            set { _comboBoxFilterHint = value; NotifyPropertyChanged(() => ComboBoxFilterHint); }
        }

        /// <summary>
        /// A value equal to the full type name of SimulatorViewModel is dropped without storing,
        /// notifying or filtering; any other value is stored, announced and then passed to
        /// FilterComboBox, which does nothing unless overridden.
        /// </summary>
        public string ComboBoxFilterText
        {
            get { return _comboBoxFilterText; }
            set
            {
                if(value != typeof(SimulatorViewModel).FullName)
                {
                    _comboBoxFilterText = value; NotifyPropertyChanged(() => ComboBoxFilterText); FilterComboBox();
                }                
            }
        }

        public bool AllowComboBoxFilter
        {
            get { return _allowComboBoxFilter; }
            set { _allowComboBoxFilter = value; NotifyPropertyChanged(() => AllowComboBoxFilter); }
        }

        protected virtual void FilterComboBox()
        {

        }

        public virtual ICommand MainButtonCommand
        {
            get { return null; }
        }

        public virtual List<string> MainButtonCommandTitles
        {
            get { return null; }
        }

        public DropDownDeviceChoiceViewModel()
		{
            NetworkName = Resources.Texts.DeviceSetup_NetworkUnknown;
        }

        /// <summary>
        /// Polling hook with no work here; NetworkDeviceChoiceViewModel overrides it, whereas
        /// LocalPCDeviceChoiceViewModel adds a Tick taking a Wi-Fi item, which is an overload and
        /// is not reached through this method.
        /// </summary>
        public virtual void Tick()
        { 

        }
    }
}
