/*
 * Wraps a connected manikin as a WPF-bindable view model. The constructor looks up a pulse
 * oximeter value and the pause and start simulation events, starts a 100 ms timer that pulls
 * server data into the manikin, and subscribes to value changes so bound views receive
 * PropertyChanged notifications. Toggling pause fires one of the two events depending on the
 * current pause state. Close stops the timer, disconnects the manikin and then raises
 * RequestClose.
 */
using LaerdalSimulatorAPI;
using SimLink.Properties;
using System;
using System.Threading;
using System.Windows.Input;

namespace SimLink
{
    internal class MainViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string ManikinName { get; private set; }
        IManikin manikin;
        IParameterAppValue<int> pulseOximeter;
        IParameterAppEventBool pauseEvent;
        IParameterAppEventBool startEvent;
        Timer updateTimer;

        public MainViewModel(IManikin manikin, string manikinName)
        {
            this.ManikinName = manikinName;
            this.manikin = manikin;
            this.pulseOximeter = manikin.GetParameterAppValue<Int32>("PulseOximeter");
            this.pauseEvent = manikin.GetParameterAppEventBool("Pause Simulation");
            this.startEvent = manikin.GetParameterAppEventBool("Start Simulation");

            // With due time 0 the first ProcessDataFromServer call happens at once, then every 100
            // ms on a thread-pool thread; the state argument (this) is not used by the callback.
            updateTimer = new Timer(ProcessDataFromServer, this, 0, 100);

            this.pulseOximeter.ValueChanged += pulseOximeter_ValueChanged;
            this.pauseEvent.ValueChanged += pauseEvent_ValueChanged;
        }

        public System.Windows.Input.ICommand CloseCommand 
        {
            get { return new RelayCommand(param => this.Close()); }
        }
        public System.Windows.Input.ICommand PauseToggleCommand
        {
            get { return new RelayCommand(param => this.PauseToggle()); }
        }
        void ProcessDataFromServer(object sender)
        {
            manikin.ProcessDataFromServer();
        }

        void PauseToggle()
        {
            // A paused simulation is resumed by triggering the start event rather than the pause
            // event; IsPaused and PauseText only change once pauseEvent reports a new value.
            if (this.pauseEvent.Value)
                this.startEvent.Trigger();
            else
                this.pauseEvent.Trigger();
        }

        public event Action RequestClose;
        /// <summary>
        /// Stops updateTimer and disconnects before raising RequestClose.
        /// </summary>
        void Close()
        {
            // The timer is disposed before disconnecting so no new ticks are scheduled against a
            // disconnected manikin.
            updateTimer.Dispose();
            manikin.Disconnect();
            if(this.RequestClose != null)
                this.RequestClose.Invoke();
        }


        public string PauseText { get { return pauseEvent.Value ? Resources.ResumeSession : Resources.PauseSession; } }

        public bool IsPulseOximeterAttached 
        {
            get
            {
                // Only the value 1 reads as attached; 0 or any other value reads as false.
                return this.pulseOximeter.Value == 1;
            }
            set
            {
                // Writes only when the state differs, mapping true to 1 and false to 0; e.g. with
                // Value 2, setting false compares false to false and leaves 2 in place.
                if ((this.pulseOximeter.Value == 1) != value)
                    this.pulseOximeter.Value = value ? 1 : 0;
            }
        }
        public bool IsPaused
        {
            get
            {
                return this.pauseEvent.Value;
            }
        }
        /// <summary>
        /// IsPulseOximeterAttached is derived from pulseOximeter, so its change is forwarded to
        /// bindings under that property name.
        /// </summary>
        void pulseOximeter_ValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsPulseOximeterAttached"));
        }
        /// <summary>
        /// PauseText and IsPaused both derive from pauseEvent.Value, so both are re-announced.
        /// </summary>
        void pauseEvent_ValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("PauseText"));
                this.PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsPaused"));
            }
        }
    }
}
