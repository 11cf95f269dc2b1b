/*
 * Drives the device setup screen: it owns four device choice view models (network, local PC,
 * simulator, patient monitor) and a simulator discovery manager, and keeps their enable state and
 * help hints in step. Start launches a five-second timer plus one immediate tick on the thread
 * pool. Each tick refreshes the choices on a background task and then recomputes the wizard state
 * on the UI dispatcher. Discovery events, network changes and simulator selection changes come
 * back through callbacks, which may open a connection to the chosen simulator in the background.
 * Stop ends the timer and discovery and calls LinkboxTool.Kill, and StartSimulationCommand
 * advances the wizard step.
 */
using Lleap.Ui.Base.Bases;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Threading.Tasks;
using System.Windows.Input;
using Lleap.Ui.Base.Tools;
using Lleap.Ui.Base.Resources.Life;
using Lleap.Ui.Base.Resources;
using DaltaRix.Wizard;
using DaltaRix.Resources;
using System.Net.NetworkInformation;
using DaltaRix.Tools;
using System.Diagnostics;
using System.Net;
using DaltaRix.SimulatorDiscovery;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;

namespace DaltaRix.Startup.DeviceSetup
{
    /// <summary>
    /// Main viewmodel of the device setup screen
    /// </summary>
    public class DeviceSetupViewModel : PropertyChangedBase
    {
        private WizardStep _wizardStep;
        /// <summary>
        /// Null before Start and after Stop; the tick handler reads it to decide whether it should
        /// still run and re-arm.
        /// </summary>
        private System.Timers.Timer _mainTick;
        private string _pageHeader;
        private bool _canStartSimulation = false;
        /// <summary>
        /// Created with the view model but started only in Start; its SimulatorsChanged event is
        /// wired in the constructor.
        /// </summary>
        private SimulatorDiscoveryManager _discoveryManager = new SimulatorDiscoveryManager(true);
        /// <summary>
        /// Fixed at construction from the saved startup state; it has no setter and no
        /// notification.
        /// </summary>
        private bool _IsFirstSetup;
        private bool _IsSettingsMenuShown;
        private bool _showNetworkHelp = true;
        private bool _showConnectDeviceCableHelp = true;
        private bool _showSelectPMHelp = true;

        /// <summary>
        /// Viewmodel of network choice
        /// </summary>
        public NetworkDeviceChoiceViewModel NetworkChoice { get; set; }

        /// <summary>
        /// Viewmodel of local PC choice
        /// </summary>
        public LocalPCDeviceChoiceViewModel LocalPCChoice { get; set; }

        /// <summary>
        /// Viewmodel of simulator choice
        /// </summary>
        public SimulatorDeviceChoiceViewModel SimulatorChoice { get; set; }

        /// <summary>
        /// Viewmodel of patient monitor choice
        /// </summary>
        public PatientMonitorDeviceChoiceViewModel PatientMonitorChoice { get; set; }

        /// <summary>
        /// Simulator discovery
        /// </summary>
        public SimulatorDiscoveryManager DiscoveryManager
        {
            get
            {
                return _discoveryManager;
            }
        }

        /// <summary>
        /// Final selection of simulator
        /// </summary>
        public SimulatorViewModel SimulatorSelection
        {
            get
            {
                // Has no backing field or notification of its own, so it always reflects the
                // simulator choice's current selection.
                return SimulatorChoice.SimulatorSelection;
            }
        }

        /// <summary>
        /// Header for the page
        /// </summary>
        public string PageHeader
        {
            get
            {
                return _pageHeader;
            }

            set
            {
                _pageHeader = value;
                NotifyPropertyChanged(() => PageHeader);
            }
        }

        /// <summary>
        /// True if we can start a simulation
        /// </summary>
        public bool CanStartSimulation
        {
            get
            {
                return _canStartSimulation;
            }

            set
            {
                _canStartSimulation = value;
                NotifyPropertyChanged(() => CanStartSimulation);
            }
        }

        /// <summary>
        /// Is this the first setup
        /// </summary>
        public bool IsFirstSetup
        {
            get
            {
                return _IsFirstSetup;
            }
        }

        /// <summary>
        /// Is the network help shown
        /// </summary>
        public bool ShowNetworkHelp
        {
            get
            {
                return _showNetworkHelp;
            }

            set
            {
                // Notifies only on change because UpdateWizardState reassigns all three help flags
                // on every tick and event.
                bool changed = _showNetworkHelp != value;
                _showNetworkHelp = value;
                if (changed)
                    NotifyPropertyChanged(() => ShowNetworkHelp);
            }
        }

        /// <summary>
        /// Is the help for connection of device cable shown
        /// </summary>
        public bool ShowConnectDeviceCableHelp
        {
            get
            {
                return _showConnectDeviceCableHelp;
            }

            set
            {
                bool changed = _showConnectDeviceCableHelp != value;
                _showConnectDeviceCableHelp = value;
                if (changed)
                    NotifyPropertyChanged(() => ShowConnectDeviceCableHelp);
            }
        }

        /// <summary>
        /// Is the help for choice of patient monitor shown
        /// </summary>
        public bool ShowSelectPMHelp
        {
            get
            {
                return _showSelectPMHelp;
            }

            set
            {
                bool changed = _showSelectPMHelp != value;
                _showSelectPMHelp = value;
                if (changed)
                    NotifyPropertyChanged(() => ShowSelectPMHelp);
            }
        }

        /// <summary>
        /// Flag for whether the settings menu is shown
        /// </summary>
        public bool IsSettingsMenuShown
        {
            get
            {
                return _IsSettingsMenuShown;
            }

            set
            {
                _IsSettingsMenuShown = value;
                NotifyPropertyChanged(() => IsSettingsMenuShown);
            }
        }

        /// <summary>
        /// The command to never show help again.
        /// Deprecated. Do not use.
        /// </summary>
        public ICommand DontShowHelpCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                });
            }
        }

        /// <summary>
        /// The command to show help.
        /// Deprecated. Do not use.
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                });
            }
        }

        /// <summary>
        /// The command to change the profile
        /// Deprecated. Do not use.
        /// </summary>
        public ICommand ChangeProfileCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                });
            }
        }

        /// <summary>
        /// The command to change options
        /// </summary>
        public ICommand SettingsCommand
        {
            get
            {
                // A new RelayCommand is built each time the property is read; the window's
                // mouse-leave handler hides the menu again.
                return new RelayCommand((o) =>
                {
                    try
                    {
                        IsSettingsMenuShown = true;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Error in command");
                    }
                });
            }
        }

        /// <summary>
        /// The command to start the simulation
        /// </summary>
        public ICommand StartSimulationCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    try
                    {
                        // The command itself does not check CanStartSimulation; that flag is only
                        // exposed for binding.
                        _wizardStep.Next();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Error in command");
                    }
                });
            }
        }

        /// <summary>
        /// The command to close the whole dang thing
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    try
                    {
                        // Inside the wizard this acts as Back; it ends the application only on a
                        // step that cannot go back.
                        if (_wizardStep.CanGoBack)
                            _wizardStep.Back();
                        else
                        {
                            try
                            {
                                if (System.Windows.Application.Current.MainWindow != null)
                                {
                                    System.Windows.Application.Current.MainWindow.Close();
                                }
                                // Exits with code 0 whether or not a main window existed, and the
                                // catch below repeats the exit so that a failing Close still ends
                                // the process.
                                Environment.Exit(0);
                            }
                            catch
                            {
                                Environment.Exit(0);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Error in command");
                    }
                });
            }
        }

        public DeviceSetupViewModel(WizardStep step, System.Windows.Window owner, LleapEventHubHandlerService lleapEventHubHandlerService)
        {
            // The saved state is loaded once here, and its Simulator is also passed to the
            // simulator choice below.
            StartupState state = StartupState.Load();
            // True when the saved state holds no simulator yet, that is until a run has stored one.
            _IsFirstSetup = state.Simulator == null;

            _wizardStep = step;

            // Each choice gets its callbacks here: network changes reach OnNetworkChanged, and
            // simulator selection and state changes reach the two simulator handlers.
            NetworkChoice = new NetworkDeviceChoiceViewModel(owner, OnNetworkChanged, lleapEventHubHandlerService);
            LocalPCChoice = new LocalPCDeviceChoiceViewModel();
            SimulatorChoice = new SimulatorDeviceChoiceViewModel(OnSimulatorSelectionChanged, OnSimulatorStateChanged, state.Simulator);
            PatientMonitorChoice = new PatientMonitorDeviceChoiceViewModel();

            // Discovery may raise this event off the UI thread, so the handler copies the lists
            // and uses them on the UI thread.
            _discoveryManager.SimulatorsChanged += _discoveryManager_SimulatorsChanged;

            PageHeader = DaltaRix.Resources.Texts.DeviceSetup_GreatNowLetsConnect;
        }

        /// <summary>
        /// Start device setup
        /// </summary>
        public void Start()
        {
            Log.Info("Start wifi ticker");
            // Ticks every 5000 ms, but the handler turns the timer off while it works. Ticks never
            // overlap, and the next one comes about five seconds after the previous round has
            // finished.
            _mainTick = new System.Timers.Timer(5000);
            _mainTick.Elapsed += OnMainTick;
            _mainTick.Start();

            // One round runs at once so the first interval need not pass. Because the field is
            // already assigned, this round also disables the timer until its work completes.
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                Log.Info("Initial wifi network tick");
                OnMainTick(null, null);
            });

            _discoveryManager.Start();
        }

        private void OnMainTick(object sender, EventArgs args)
        {
            // Copied to a local so that a Stop which nulls the field between the check and the use
            // cannot cause a null dereference.
            System.Timers.Timer mainTick = _mainTick;
            if (mainTick == null)
                return;
            // Disabled first so the timer cannot fire again while this round is still running.
            mainTick.Enabled = false;
            new System.Threading.Tasks.Task(() =>
            {

                // The local PC choice is ticked after the network choice and given its
                // WifiSelection, so the network refresh runs first.
                NetworkChoice.Tick();
                LocalPCChoice.Tick(NetworkChoice.WifiSelection);
                SimulatorChoice.Tick();

                // Re-arms the timer and updates the wizard state on the UI thread; if Stop ran in
                // the meantime the field is null and the timer stays off.
                Tools.Tools.WindowDispatcher.BeginInvoke(new Action(() =>
                {
                    if (_mainTick != null)
                        _mainTick.Enabled = true;
                    UpdateWizardState();

                }));
            }).Start();
        }

        /// <summary>
        /// Stop device setup
        /// </summary>
        public void Stop()
        {
            new LinkboxTool().Kill();
            if (_mainTick != null)
            {
                _mainTick.Stop();
                _mainTick.Dispose();
                // Nulling the field tells a tick already in flight not to re-arm the timer.
                _mainTick = null;
            }
            _discoveryManager.Stop();

        }

        private void _discoveryManager_SimulatorsChanged()
        {
            List<Simulator> sims;

            try
            {
                // Both lists are copied on the raising thread at event time, so the queued action
                // works on a snapshot.
                sims = new List<Simulator>();
                sims.AddRange(_discoveryManager.Simulators);
                List<LLEAPClient> clients = new List<LLEAPClient>();
                clients.AddRange(_discoveryManager.LLEAPClients);
                Tools.Tools.WindowDispatcher.BeginInvoke(new Action(() =>
                {
                    SimulatorChoice.SimulatorsChanged(sims);
                    SimulatorChoice.SetLLEAPClients(clients);
                    UpdateWizardState();
                }));
            }
            catch (Exception ex)
            {
                // Only errors from copying or queuing are caught here; an exception inside the
                // queued action surfaces on the dispatcher instead.
                Log.Error("Error trying to run on UI thread", ex);
            }
        }

        private void OnNetworkChanged()
        {
            // The null check covers a network callback that arrives before the constructor has
            // assigned SimulatorChoice, since the network choice is built first.
            if (SimulatorChoice != null)
            {
                SimulatorChoice.NetworkConnectionChanged(LocalPCChoice);
                UpdateWizardState();
            }
        }

        private void OnSimulatorStateChanged()
        {
            // Only a selected simulator in Pending status is marked as connecting; other states
            // leave IsConnecting as it is.
            if (SimulatorChoice.SimulatorSelection != null && SimulatorChoice.Status == DeviceStatus.Pending)
            {
                SimulatorChoice.IsConnecting = true;
            }
        }

        private void OnSimulatorSelectionChanged()
        {
            // True only when a selection with a simulator exists and that simulator reports
            // CanConnect; for example, a selection whose Simulator is null yields false.
            CanStartSimulation = SimulatorChoice != null && SimulatorChoice.SimulatorSelection != null
                && SimulatorChoice.SimulatorSelection.Simulator != null
                && SimulatorChoice.SimulatorSelection.Simulator.CanConnect;

            UpdateWizardState();

            // While an attempt is connecting, a selection change only triggers a Tick. Otherwise
            // the branches decide: a simulator not in use is always connected to. One in use whose
            // SimulationMaster matches this machine and process is connected to only if not
            // already connected. One in use by another master is connected to only when
            // IsSimPadLinkBox is false.
            if (SimulatorChoice != null && !SimulatorChoice.IsConnecting)
            {
                if (SimulatorChoice != null && SimulatorChoice.SimulatorSelection != null && SimulatorChoice.SimulatorSelection.Simulator != null)
                {
                    if (SimulatorChoice.SimulatorSelection.InUse)
                    {
                        // GetOwnId gives host name plus process id, for example "LAB-PC 4120", and
                        // it is compared with SimulationMaster ignoring case.
                        if (GetOwnId().Equals(SimulatorChoice.SimulatorSelection.Simulator.SimulationMaster, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!SimulatorChoice.IsConnected)
                            {
                                EstablishConnection();
                            }
                        }
                        else if (!SimulatorChoice.SimulatorSelection.Simulator.IsSimPadLinkBox)
                        {
                            EstablishConnection();
                        }
                    }
                    else
                    {
                        EstablishConnection();
                    }
                }
            }
            else if (SimulatorChoice != null)
                SimulatorChoice.Tick();
            // Runs a second time so that the wizard state reflects status changes made by the
            // connect branch or the tick.
            UpdateWizardState();
        }

        private void EstablishConnection()
        {
            if (SimulatorChoice != null)
            {
                // Flags are reset on the calling thread before the background attempt starts, so
                // bindings show a fresh attempt at once.
                SimulatorChoice.IsConnected = false;
                SimulatorChoice.IsConnecting = true;
                SimulatorChoice.Status = DeviceStatus.Unknown;

                new System.Threading.Tasks.Task(() =>
                {
                    try
                    {
                        // Runs off the UI thread; if it returns and the status is still Pending,
                        // the queued check marks the attempt as Failed.
                        SimulatorChoice.EstablishConnection();
                        Tools.Tools.WindowDispatcher.BeginInvoke(new Action(() =>
                        {
                            if (SimulatorChoice.Status == DeviceStatus.Pending)
                                SimulatorChoice.Status = DeviceStatus.Failed;
                        }));
                    }
                    catch (Exception)
                    {
                        // On an exception, all three flags are set to a failed, unconnected state
                        // on the UI thread.
                        Tools.Tools.WindowDispatcher.BeginInvoke(new Action(() =>
                        {
                            SimulatorChoice.IsConnecting = false;
                            SimulatorChoice.IsConnected = false;
                            SimulatorChoice.Status = DeviceStatus.Failed;
                        }));
                    }
                }).Start();
            }

            // Recomputed right away, before the background attempt has finished, with the same
            // rule as in OnSimulatorSelectionChanged.
            CanStartSimulation = SimulatorChoice != null && SimulatorChoice.SimulatorSelection != null
                && SimulatorChoice.SimulatorSelection.Simulator != null
                && SimulatorChoice.SimulatorSelection.Simulator.CanConnect;

        }

        private string GetOwnId()
        {
            // Resolves localhost through DNS to get this machine's name and joins it with a space
            // to the current process id; a SimulationMaster string must have this exact form for
            // the ownership test to match.
            return Dns.GetHostEntry("localhost").HostName + " " + Process.GetCurrentProcess().Id.ToString();
        }

        private void UpdateWizardState()
        {
            // The choices form a chain: network is always enabled, the simulator only once the
            // network status is Successful, and the patient monitor only once the simulator status
            // is Successful as well. Any choice not reached has its status reset to Unknown.
            NetworkChoice.IsEnabled = true;
            if (NetworkChoice.Status == DeviceStatus.Successful)
            {
                SimulatorChoice.IsEnabled = true;
                if (SimulatorChoice.Status == DeviceStatus.Successful)
                {
                    PatientMonitorChoice.IsEnabled = true;
                }
                else
                {
                    PatientMonitorChoice.Status = DeviceStatus.Unknown;
                    PatientMonitorChoice.IsEnabled = false;
                }
            }
            else
            {
                SimulatorChoice.Status = DeviceStatus.Unknown;
                SimulatorChoice.IsEnabled = false;
                PatientMonitorChoice.Status = DeviceStatus.Unknown;
                PatientMonitorChoice.IsEnabled = false;
            }

            // Each hint shows only for an enabled choice with nothing selected. The cable hint
            // also needs an empty simulator list, so an enabled simulator choice with no selection
            // and zero items shows it.
            ShowNetworkHelp = NetworkChoice.IsEnabled && NetworkChoice.ItemSelection == null;
            ShowConnectDeviceCableHelp = SimulatorChoice.IsEnabled && SimulatorChoice.SimulatorSelection == null && SimulatorChoice.ItemChoices.Count == 0;
            ShowSelectPMHelp = PatientMonitorChoice.IsEnabled && PatientMonitorChoice.ItemSelection == null;
        }
    }
}
