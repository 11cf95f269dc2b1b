/*
 * View model for one row of the simulator list, wrapping either a discovered Simulator or a
 * virtual-starter entry built from a manikin type. Update refreshes the running flag, re-notifies
 * the values derived from the Simulator and picks the StartAction. GetSortingPoints gives a weight
 * for ordering rows, and Filter sets IsVisible from search text.
 */
using System;
using System.Windows.Media.Imaging;
using DaltaRix.SimulatorDiscovery;
using Lleap.Ui.Base.Bases;

namespace DaltaRix.Startup.DeviceSetup
{
    public class SimulatorViewModel : PropertyChangedBase
    {
        private bool _isRunning;
        private Simulator _simulator;
        private bool _isVisible = true;

        public string Name => Simulator != null ? Simulator.Name : "";

        public BitmapImage ImageSource => Simulator != null ? Simulator.ImageSource : null;

        public SimulatorDiscoveryManager.StartActionEnum StartAction { get; set; }

        public bool IsRunning
        {
            get => _isRunning;
            set
            {
                _isRunning = value;
                NotifyPropertyChanged(() => IsRunning);
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                NotifyPropertyChanged(() => IsVisible);
            }
        }

        public Simulator Simulator
        {
            get => _simulator;
            set
            {
                _simulator = value;
                NotifyPropertyChanged(() => Simulator);
            }
        }

        public bool IsVirtualStarter { get; set; }

        /// <summary>
        /// Update runs here so StartAction and the derived notifications are set from the start.
        /// </summary>
        public SimulatorViewModel(Simulator sim, bool isRunning)
        {
            Simulator = sim;
            IsVirtualStarter = false;
            Update(isRunning);
        }

        /// <summary>
        /// Builds a placeholder virtual simulator and skips Update, so IsRunning stays false and
        /// StartAction is set directly to StartVirtual.
        /// </summary>
        public SimulatorViewModel(ManikinNameEnum simType)
        {
            Simulator = new Simulator
            {
                IsVirtual      = true,
                ManikinType    = simType,
                IsLocalSimEngine = true,
                Name           = Simulator.GetManikinDisplayName(simType),
                CanConnect     = true
            };
            IsVirtualStarter = true;
            StartAction      = SimulatorDiscoveryManager.StartActionEnum.StartVirtual;
        }

        public int GetSortingPoints()
        {
            // Each factor adds its own power of ten, so a higher factor outweighs every
            // combination of lower ones: missing simulator 100000, virtual starter 10000, virtual
            // simulator 1000, in use 100, not running 10. For example, a virtual starter not in
            // use scores 10000 + 1000 + 10 = 11010, while a physical, idle, not-running device
            // scores 10.
            int points = 0;
            if (Simulator == null)
            {
                points += 100000;
            }
            else
            {
                if (Simulator.IsVirtual)
                {
                    points += 1000;
                }

                if (!IsRunning)
                {
                    points += 10;
                }

                if (InUse)
                {
                    points += 100;
                }
            }

            if (IsVirtualStarter)
            {
                points += 10000;
            }

            return points;
        }

        public string ConnectionModeText
        {
            get
            {
                // Text appears only for a virtual simulator that is not a starter; starters, rows
                // without a simulator and physical devices get an empty string.
                if (IsVirtualStarter || Simulator == null || !Simulator.IsVirtual)
                {
                    return "";
                }

                return Simulator != null && Simulator.IsLocalSimEngine ? DaltaRix.Resources.Texts.DeviceSetup_LocalVirtualSimEngine : DaltaRix.Resources.Texts.DeviceSetup_RemoteVirtualSimEngine;
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true when the simulator exists and has
        /// either a simulation master or a scenario description.
        /// </summary>
        public bool InUse => Simulator != null && !string.IsNullOrEmpty(Simulator.SimulationMaster) || Simulator != null && !string.IsNullOrEmpty(Simulator.ScenarioDescription);

        public void Filter(string txt)
        {
            // Empty text shows every row; otherwise the row stays visible when its name contains
            // the text, ignoring case. A Simulator must be set.
            IsVisible = string.IsNullOrEmpty(txt) || Simulator.Name.IndexOf(txt, 0, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        public void Update(bool isRunning)
        {
            IsRunning = isRunning;
            // These derive from the Simulator's fields rather than from a backing field of this
            // class, so they are raised here explicitly.
            NotifyPropertyChanged(() => InUse);
            NotifyPropertyChanged(() => Simulator);
            NotifyPropertyChanged(() => Name);
            // Checked in order: no simulator or already running gives AlreadyStarted, and virtual
            // or local engine gives StartVirtual. A link box gives StartSimPadLinkBox, and
            // anything else gives AlreadyStarted. A virtual link box therefore gets StartVirtual.
            if (Simulator == null)
            {
                StartAction = SimulatorDiscoveryManager.StartActionEnum.AlreadyStarted;
            }
            else if (isRunning)
            {
                StartAction = SimulatorDiscoveryManager.StartActionEnum.AlreadyStarted;
            }
            else if (Simulator.IsVirtual)
            {
                StartAction = SimulatorDiscoveryManager.StartActionEnum.StartVirtual;
            }
            else if (Simulator.IsLocalSimEngine)
            {
                StartAction = SimulatorDiscoveryManager.StartActionEnum.StartVirtual;
            }
            else if (Simulator.IsSimPadLinkBox)
            {
                StartAction = SimulatorDiscoveryManager.StartActionEnum.StartSimPadLinkBox;
            }
            else
            {
                StartAction = SimulatorDiscoveryManager.StartActionEnum.AlreadyStarted;
            }
        }
    }
}
