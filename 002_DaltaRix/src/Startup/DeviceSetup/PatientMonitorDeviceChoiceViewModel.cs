/*
 * Sets up the patient-monitor version of the drop-down device choice. It gives the image file
 * name, the prompt text and the display name from the resource texts, and logs any failure in that
 * setup instead of throwing.
 */
using System;
using System.Collections.ObjectModel;
using DaltaRix.Resources;
using DaltaRix.Startup.DeviceSetup;
using DaltaRix.Tools;

namespace DaltaRix.Startup.DeviceSetup
{
    public class PatientMonitorDeviceChoiceViewModel : DropDownDeviceChoiceViewModel
    {
        /// <summary>
        /// Starts empty, and the base class exposes it through ItemChoices.
        /// </summary>
        private ObservableCollection<object> _itemChoices = new ObservableCollection<object>();

        public override ObservableCollection<object> ItemChoices => _itemChoices;

        public PatientMonitorDeviceChoiceViewModel()
        {
            try
            {
                _imageSource = "Heart monitor.png";
                SelectItemText = Texts.DeviceSetup_SelectMonitor;
                DisplayName = Texts.DeviceSetup_PatientMonitor;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error while initializing PatientMonitorDeviceGroupViewModel");
            }
        }
    }
}
