using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DaltaRix.Resources;
using DaltaRix.SimulatorDiscovery;
using Lleap.Ui.Base.Resources.Life;

namespace DaltaRix.Startup.DeviceSetup
{
    /// <summary>
    /// Card that lists the discovered simulators and checks that the chosen one can be connected.
    /// </summary>
    public class SimulatorDeviceChoiceViewModel : DropDownDeviceChoiceViewModel
    {
        private readonly Action _selectionChanged;
        private readonly Action _stateChanged;
        private readonly Simulator _lastSimulator;
        private readonly ObservableCollection<object> _itemChoices = new ObservableCollection<object>();
        private SimulatorViewModel _simulatorSelection;

        /// <summary>
        /// lastSimulator, the one of the previous session, is selected when discovery finds it.
        /// </summary>
        public SimulatorDeviceChoiceViewModel(Action selectionChanged, Action stateChanged, Simulator lastSimulator)
        {
            _selectionChanged = selectionChanged;
            _stateChanged = stateChanged;
            _lastSimulator = lastSimulator;
            DisplayName = Texts.DeviceSetup_Simulator;
            SelectItemText = Texts.DeviceSetup_SelectSimulator;
            ComboBoxFilterHint = Texts.DeviceSetup_SearchForSimulatorNameHint;
            AllowComboBoxFilter = true;
        }

        public override ObservableCollection<object> ItemChoices
        {
            get { return _itemChoices; }
        }

        public SimulatorViewModel SimulatorSelection
        {
            get { return _simulatorSelection; }
            set
            {
                if (_simulatorSelection == value)
                {
                    return;
                }
                _simulatorSelection = value;
                NotifyPropertyChanged(() => SimulatorSelection);
                NotifyPropertyChanged(() => ItemSelection);
                _selectionChanged?.Invoke();
            }
        }

        public override object ItemSelection
        {
            get { return SimulatorSelection; }
            set { SimulatorSelection = value as SimulatorViewModel; }
        }

        /// <summary>
        /// Runs on the UI thread. A row is kept for each simulator still found and updated, so the
        /// combo box keeps its selected object; rows are ordered by their sorting points.
        /// </summary>
        public void SimulatorsChanged(List<Simulator> simulators)
        {
            var rows = new List<SimulatorViewModel>();
            foreach (var simulator in simulators)
            {
                var row = _itemChoices.OfType<SimulatorViewModel>().FirstOrDefault(r => r.Simulator.ReferringToSame(simulator));
                if (row == null)
                {
                    row = new SimulatorViewModel(simulator, IsRunning(simulator));
                }
                else
                {
                    row.Simulator = simulator;
                    row.Update(IsRunning(simulator));
                }
                row.Filter(ComboBoxFilterText);
                rows.Add(row);
            }
            rows.Sort((a, b) => a.GetSortingPoints().CompareTo(b.GetSortingPoints()));

            for (int i = _itemChoices.Count - 1; i >= 0; i--)
            {
                if (!rows.Contains(_itemChoices[i]))
                {
                    _itemChoices.RemoveAt(i);
                }
            }
            for (int i = 0; i < rows.Count; i++)
            {
                int at = _itemChoices.IndexOf(rows[i]);
                if (at < 0)
                {
                    _itemChoices.Insert(i, rows[i]);
                }
                else if (at != i)
                {
                    _itemChoices.Move(at, i);
                }
            }

            if (SimulatorSelection == null && _lastSimulator != null)
            {
                SimulatorSelection = rows.FirstOrDefault(r => r.Simulator.ReferringToSame(_lastSimulator));
            }
        }

        /// <summary>
        /// An engine with an address is running; a link box or a local placeholder (no address)
        /// still has to be started.
        /// </summary>
        private static bool IsRunning(Simulator simulator)
        {
            return !simulator.IsSimPadLinkBox && simulator.IP != null;
        }

        /// <summary>
        /// Setting a LLEAP host's Wi-Fi (LLEAPTool) is left out of the build, so the card has no
        /// use for the hosts.
        /// </summary>
        public void SetLLEAPClients(List<LLEAPClient> clients)
        {
        }

        /// <summary>
        /// The chosen simulator is checked again over the new network.
        /// </summary>
        public void NetworkConnectionChanged(LocalPCDeviceChoiceViewModel localPC)
        {
            IsConnected = false;
            if (SimulatorSelection != null)
            {
                _selectionChanged?.Invoke();
            }
        }

        /// <summary>
        /// Blocks on the caller's worker: the chosen simulator goes through the discovery connect
        /// rules, and Status ends Successful or Failed with the reason as the connection text.
        /// </summary>
        public void EstablishConnection()
        {
            string message = null;
            var connected = SimulatorSelection != null && SimulatorDiscoveryManager.CanConnect(SimulatorSelection.Simulator, out message);
            ConnectionStatusName = connected ? Texts.DeviceSetup_Connected : message;
            IsConnected = connected;
            IsConnecting = false;
            Status = connected ? DeviceStatus.Successful : DeviceStatus.Failed;
            _stateChanged?.Invoke();
        }

        /// <summary>
        /// Shows the chosen simulator's type and version on the card.
        /// </summary>
        public override void Tick()
        {
            var simulator = SimulatorSelection?.Simulator;
            TypeDescription = simulator == null ? "" : simulator.TypeDescription;
            Version = simulator?.ApplicationVersion;
        }

        protected override void FilterComboBox()
        {
            foreach (var row in _itemChoices.OfType<SimulatorViewModel>())
            {
                row.Filter(ComboBoxFilterText);
            }
        }
    }
}
