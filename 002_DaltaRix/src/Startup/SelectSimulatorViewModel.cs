/*
 * Backs a wizard step that lists discovered simulators in three sorted collections, reports LAN
 * and WiFi status, and moves the wizard on once a simulator is chosen by the user or matched for
 * auto-connect. Start launches discovery, a WLAN restore, a 10 s network poll and a 1 s
 * help-bubble refresh, and Stop undoes them. Discovery notifications are collapsed by the
 * skipUpdate flag and posted to the UI thread. There SimulatorsChangedUI sorts simulators into
 * groups, merges saved manual items and syncs the bound collections through UpdateList, which also
 * hooks each item's SelectEvent. Every selection ends in RawSelectSimulatorEvent, which fixes the
 * start action and calls Next.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using Lleap.Ui.Base.Tools;
using DaltaRix.Resources;
using DaltaRix.SimulatorDiscovery;
using DaltaRix.Tools;
using DaltaRix.Wizard;
using UnifiedTools;
using Timer = System.Timers.Timer;
using DaltaRix.Wlan;
using DaltaRix.WLAN;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;

namespace DaltaRix.Startup
{
	public class SelectSimulatorViewModel : WizardStep
	{
		public bool IsLSHInstalled
		{
			// Reads the same FeatureServices installation that GetWifiNetworkSelectorPath falls
			// back on when no development-tree copy of the selector exists.
			get { return InstallationManager.Instance.GetInstallation(InstallationManager.InstallationEnum.FeatureServices).Installed; }
		}

		private SimulatorDiscoveryManager simulatorDiscovery;
		/// <summary>
		/// Invoked by RawSelectSimulatorEvent before the start action is decided and Next runs;
		/// while the field is null, selection still proceeds without a listener.
		/// </summary>
		public Action<Simulator> SimulatorSelectedEvent;

		private WlanSelectItem _selectedWifiNetwork;

		public WlanSelectItem SelectedWifiNetwork
		{
			get { return _selectedWifiNetwork; }
			set
			{
				// The two Has* flags are computed from this field, so their change notices are
				// raised here as well.
				_selectedWifiNetwork = value;
				NotifyPropertyChanged(() => SelectedWifiNetwork);
				NotifyPropertyChanged(() => HasSelectedWifiNetwork);
				NotifyPropertyChanged(() => HasNotSelectedWifiNetwork);
			}
		}

		private string _LANStatus = Texts.LAN_NotAvailable;

		public string LANStatus
		{
			get { return _LANStatus; }
			set
			{
				_LANStatus = value;
				NotifyPropertyChanged(() => LANStatus);
			}
		}

		private string _Bluetooth_Status = "";

		public string Bluetooth_Status
		{
			get { return _Bluetooth_Status; }
			set
			{
				_Bluetooth_Status = value;
				NotifyPropertyChanged(() => Bluetooth_Status);
			}
		}

		private string _WiFiStatus = Texts.WiFi_NotAvailable;

		public string WiFiStatus
		{
			get { return _WiFiStatus; }
			set
			{
				_WiFiStatus = value;
				NotifyPropertyChanged(() => WiFiStatus);
			}
		}

		public bool HasSelectedWifiNetwork
		{
			get { return SelectedWifiNetwork != null; }
		}

		public bool HasNotSelectedWifiNetwork
		{
			get { return SelectedWifiNetwork == null; }
		}

		private WlanNetworkStatusFlags _wifiNetworkStatus;

		public WlanNetworkStatusFlags NetworkStatusFlags
		{
			get { return _wifiNetworkStatus; }
			set
			{
				_wifiNetworkStatus = value;
				NotifyPropertyChanged(() => NetworkStatusFlags);
			}
		}

		/// <summary>
		/// Set only by the network poll: a small bucket derived from signal strength, or
		/// Int32.MaxValue when no connected network can be read.
		/// </summary>
		private int _signalStrengthStep;

		public int SignalStrengthStep
		{
			get { return _signalStrengthStep; }
			set
			{
				_signalStrengthStep = value;
				NotifyPropertyChanged("SignalStrengthStep");
			}
		}

		private bool m_HasNoPatientSimulator;
		private bool m_ShowFindSimulatorHelp;
		private bool m_NoSimulatorBubbleClosed;
		/// <summary>
		/// Restarted by Start and by every change to Simulators; the 6 s and 30 s thresholds below
		/// are measured from it.
		/// </summary>
		private DateTime m_NoSimulatorEnterTime = DateTime.Now;
		private Timer m_NoSimulatorBubbleTick;

		public bool HasNoPatientSimulator
		{
			get { return m_HasNoPatientSimulator; }
			set { m_HasNoPatientSimulator = value; NotifyPropertyChanged(() => HasNoPatientSimulator); }
		}

		public bool ShowFindSimulatorHelp
		{
			// True when forced on, or when the bubble was not closed, no simulator is listed and 6
			// s have passed since the last change. Example: Start at t=0 with an empty, unchanged
			// list becomes true at t=6 s; the 1 s timer raises the notice so the view re-reads it.
			get { return m_ShowFindSimulatorHelp || (!m_NoSimulatorBubbleClosed && HasNoPatientSimulator && (DateTime.Now - m_NoSimulatorEnterTime) >= new TimeSpan(0, 0, 6)); }
			set { m_ShowFindSimulatorHelp = value; NotifyPropertyChanged(() => ShowFindSimulatorHelp); }
		}

		public bool ShowFindSimulatorHelpBubble
		{
			// The opposite case to the help above: shown only while simulators ARE listed and 30 s
			// have passed unchanged; it is re-notified by Start and each network poll.
			get { return !m_NoSimulatorBubbleClosed && !HasNoPatientSimulator && (DateTime.Now - m_NoSimulatorEnterTime) >= new TimeSpan(0, 0, 30); }
		}

		public ICommand CloseBubbleCommand
		{
			// Closing suppresses both time-based conditions until Start clears the flag again; a
			// new command object is built on every get.
			get { return new RelayCommand((object o) => { m_NoSimulatorBubbleClosed = true; NotifyPropertyChanged(() => ShowFindSimulatorHelpBubble); NotifyPropertyChanged(() => ShowFindSimulatorHelp); }); }
		}

		/// <summary>
		/// Starts true and is cleared by the first change to Simulators, even when that change is a
		/// removal.
		/// </summary>
		private bool m_IsSearching = true;

		public bool IsSearching
		{
			get { return m_IsSearching; }
			set { m_IsSearching = value; NotifyPropertyChanged(() => IsSearching); }
		}

		public SimulatorDiscoveryManager SimulatorDiscovery
		{
			get { return this.simulatorDiscovery; }
		}

		/// <summary>
		/// Passes a null hub service to the main constructor.
		/// </summary>
		public SelectSimulatorViewModel() : this(null)
		{
		}

		/// <summary>
		/// Normal, virtual and other simulators; UpdateList keeps each in sorted order and owns the
		/// SelectEvent subscriptions of its items.
		/// </summary>
		private ObservableCollection<Simulator> simulators = new ObservableCollection<Simulator>();
		ObservableCollection<Simulator> virtualSimulators = new ObservableCollection<Simulator>();
		ObservableCollection<Simulator> otherSimulators = new ObservableCollection<Simulator>();

		public SelectSimulatorViewModel(LleapEventHubHandlerService lleapEventHubHandlerService) : base(lleapEventHubHandlerService)
		{
			HasHeader = false;
			// Discovery is not limited to one family of simulators.
			simulatorDiscovery = new SimulatorDiscoveryManager(onlyFindLLEAPSimulators: false);

			// The virtual-manikin permission is copied only for patient-monitor and SDK
			// applications; otherwise the manager keeps its own default.
			if (Tools.Tools.IsPatientMonitor || Tools.Tools.IsSDKApplication)
			{
				simulatorDiscovery.AllowStartingVirtualManikin = Tools.Tools.AllowStartingVirtualSimulator;
			}

			Title = Texts.Title_SelectSimulator;

			if (Tools.Tools.IsPatientMonitor)
			{
				try
				{
					// Builds the long title from the program name with a fixed prefix removed; if
					// formatting throws, the title falls back to "Unknown".
					Title = String.Format(Texts.Title_SelectSimulator_Long_Format,
						Tools.Tools.ProgramName.Replace("Zalrevel ", ""));
				}
				catch (Exception e)
				{
					Log.Info(String.Format("Failed to get assembly information: {0}", e));
					Title = "Unknown";
				}
			}

			// Only the normal list is observed, so changes to the virtual or other lists never
			// touch the searching and no-simulator flags.
			Simulators.CollectionChanged += Simulators_CollectionChanged;
			showAppTitle = true;

		}


		/// <summary>
		/// Any change ends the searching state, recomputes the empty flag and restarts the
		/// help-bubble clocks.
		/// </summary>
		void Simulators_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			IsSearching = false;
			HasNoPatientSimulator = Simulators.Count == 0;
			m_NoSimulatorEnterTime = DateTime.Now;
		}



		public ObservableCollection<Simulator> Simulators
		{
			get { return simulators; }
		}

		public ObservableCollection<Simulator> VirtualSimulators
		{
			get { return virtualSimulators; }
		}

		public ObservableCollection<Simulator> OtherSimulators
		{
			get { return otherSimulators; }
		}

		Simulator selectedSimulator;
		public Simulator SelectedSimulator
		{
			get { return this.selectedSimulator; }
			set
			{
				// An identical reference returns early; any other value, null included, marks the
				// step ready for Next.
				if (this.selectedSimulator == value) return;
				this.selectedSimulator = value;
				IsReadyForNext = true;
				NotifyPropertyChanged(() => SelectedSimulator);
			}
		}

		SimulatorDiscoveryManager.StartActionEnum startAction;
		public SimulatorDiscoveryManager.StartActionEnum StartAction
		{
			get { return startAction; }
			set { startAction = value; }
		}

		/// <summary>
		/// Hooked to each listed simulator's SelectEvent by UpdateList; the saved name feeds the
		/// recents that set SortOrder on later rebuilds.
		/// </summary>
		void SelectSimulatorEvent(Simulator simulator)
		{
			Tools.Tools.SaveRecent(Tools.Tools.RecentType.SelectedSimulators, simulator.Name);
			RawSelectSimulatorEvent(simulator);
		}

		/// <summary>
		/// Writes the backing field directly, so no change notice is raised and IsReadyForNext is
		/// untouched. A forced action comes from auto-connect; otherwise the discovery manager
		/// picks one. Advanced options are cleared before Next so the next step sees the normal
		/// path.
		/// </summary>
		void RawSelectSimulatorEvent(Simulator simulator, SimulatorDiscoveryManager.StartActionEnum? forceAction = null)
		{
			Log.Info("Discovered simulators: ");

			foreach (Simulator sim in Simulators)
			{
				Log.Info(" --> " + sim);
			}

			Log.Info("Selected simulator: ");
			Log.Info(" --> " + simulator);
			selectedSimulator = simulator;

			if (SimulatorSelectedEvent != null)
			{
				SimulatorSelectedEvent(simulator);
			}



			if (forceAction.HasValue)
				startAction = forceAction.Value;
			else
				startAction = simulatorDiscovery.GetStartAction(simulator);

			IsAdvancedOptions = false;
			Next();
		}

		/// <summary>
		/// Ends the WLAN restore begun in Start, disposes both timers and nulls them so a second
		/// Stop skips them, then detaches from and stops discovery.
		/// </summary>
		public override void Stop(StopMethod method)
		{

			DaltaRix.WLAN.WlanManager.EndRestoreWirelessConnection();
			if (_wifiNetworkTick != null)
			{
				_wifiNetworkTick.Stop();
				_wifiNetworkTick.Dispose();
				_wifiNetworkTick = null;
			}

			if (m_NoSimulatorBubbleTick != null)
			{
				m_NoSimulatorBubbleTick.Stop();
				m_NoSimulatorBubbleTick.Dispose();
				m_NoSimulatorBubbleTick = null;
			}

			simulatorDiscovery.SimulatorsChanged -= SimulatorsChanged;
			simulatorDiscovery.Stop();
		}

		public override void Start(CancellationToken cancellationToken)
		{
			ThreadPool.QueueUserWorkItem(o =>
			{
				Log.Info("Begin restore wifi connection");
				DaltaRix.WLAN.WlanManager.BeginRestoreWirelessConnection();
			});

			// Resets the help state so the 6 s and 30 s clocks count from this Start.
			ShowFindSimulatorHelp = false;
			m_NoSimulatorEnterTime = DateTime.Now;
			m_NoSimulatorBubbleClosed = false;
			NotifyPropertyChanged(() => ShowFindSimulatorHelpBubble);

			IsAdvancedOptions = false;
			// SimulatorsChangedUI returns without clearing skipUpdate after an auto-connect, so
			// the flag is cleared here; otherwise no later discovery change would reach the UI.
			skipUpdate = false;
			Tools.Tools.IsError = false;

			Log.Info("Start wifi ticker");
			// Timer ticks arrive with a non-null sender, which lets the poll refresh
			// HasNoPatientSimulator; the immediate call below passes null and skips that refresh.
			_wifiNetworkTick = new Timer(10000);
			_wifiNetworkTick.Elapsed += OnWifiNetworkTick;
			_wifiNetworkTick.Start();

			ThreadPool.QueueUserWorkItem(o =>
			{
				Log.Info("Initial wifi network tick");
				OnWifiNetworkTick(null, null);
			});

			m_NoSimulatorBubbleTick = new Timer(1000);
			m_NoSimulatorBubbleTick.Elapsed += (s, e) => { NotifyPropertyChanged(() => ShowFindSimulatorHelp); };
			m_NoSimulatorBubbleTick.Start();

			// Both flags start from what the collection still holds from an earlier run of this
			// step.
			IsSearching = Simulators.Count == 0;
			HasNoPatientSimulator = Simulators.Count == 0;

			// A "manikintype=" command-line argument skips choosing: the step selects the virtual
			// start action and advances on the UI thread.
			if (Environment.CommandLine.Contains("manikintype="))
			{
				Tools.Tools.RunOnUIThread(delegate
				{
					StartAction = SimulatorDiscoveryManager.StartActionEnum.SelectVirtual;
					Next();
				});
			}

			ThreadPool.QueueUserWorkItem(o =>
			{
				Log.Info("Start discovery");
				// Removing before adding leaves exactly one subscription however often Start runs;
				// the direct call then shows simulators already known to the manager.
				simulatorDiscovery.SimulatorsChanged -= SimulatorsChanged;
				simulatorDiscovery.SimulatorsChanged += SimulatorsChanged;
				simulatorDiscovery.Start();

				SimulatorsChanged();
			});
		}

		/// <summary>
		/// Set true only by AdvancedOptions; Start and RawSelectSimulatorEvent reset it before
		/// their Next calls.
		/// </summary>
		public bool IsAdvancedOptions
		{
			get;
			set;
		}

		void AdvancedOptions()
		{
			IsAdvancedOptions = true;
			Next();
		}

		public ICommand AdvancedOptionsCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					AdvancedOptions();
				});
			}
		}

		/// <summary>
		/// Constant false, so the view never offers express start from this value.
		/// </summary>
		public bool ShowExpressStart
		{
			get { return false; }
		}

		public bool DoExpressStart { get; set; }

		void ExpressStart()
		{
			DoExpressStart = true;
			Next();
		}

		public ICommand ExpressStartCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					ExpressStart();
				});
			}
		}

		public ICommand WlanSelectCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					WlanSelect();
				});
			}
		}

		/// <summary>
		/// First probes development-tree locations three and five levels above the entry assembly's
		/// folder, using that folder's last segment as the build folder name. Example: a folder
		/// ending in "Release" looks for ...\bin\x86\Release\WifiNetworkSelector.exe. Exceptions
		/// while probing are swallowed; then the FeatureServices install is used, and a message box
		/// plus null result covers a missing install or executable.
		/// </summary>
		public static string GetWifiNetworkSelectorPath()
		{
			// Check if we are running built "SDK" app from SDK directory (sdk/app/sim/admin bradato)
			try
			{
				string currentPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().CodeBase);
				if (currentPath.Contains("\\"))
				{
					var parts = currentPath.Split(new[] { '\\' });
					var wndir = Path.Combine(currentPath.Replace("file:\\", ""), @"..\..\..\lleap-network-configuration\WifiNetworkSelector\bin\x86\" + parts[parts.Length - 1] + "\\WifiNetworkSelector.exe");
					if (File.Exists(wndir))
						return Path.GetFullPath(wndir);

					wndir = Path.Combine(currentPath.Replace("file:\\", ""), @"..\..\..\..\..\lleap-network-configuration\WifiNetworkSelector\bin\x86\" + parts[parts.Length - 1] + "\\WifiNetworkSelector.exe");
					if (File.Exists(wndir))
						return Path.GetFullPath(wndir);
				}
			}
			catch { }

			var installation = InstallationManager.Instance.GetInstallation(UnifiedTools.InstallationManager.InstallationEnum.FeatureServices);
			if (!installation.Installed)
			{
				MessageBox.Show(String.Format(Texts.Format_FeatureInstallationNotFound, installation.ProductName));
				return null;
			}

			var wndir2 = Path.Combine(Path.Combine(installation.InstallPath, "WifiNetworkSelector"), "WifiNetworkSelector.exe");
			if (!File.Exists(wndir2))
			{
				MessageBox.Show(String.Format(Texts.Format_FeatureInstallationNotFound, installation.ProductName));
				return null;
			}

			return wndir2;
		}

		/// <summary>
		/// Returns null when no selector path was found; otherwise the started process runs in the
		/// executable's own folder.
		/// </summary>
		public static Process WlanSelect(string args = "")
		{
			var filename = GetWifiNetworkSelectorPath();
			if (filename == null) return null;

			return Process.Start(new ProcessStartInfo
			{
				Arguments = args,
				FileName = filename,
				WorkingDirectory = Path.GetDirectoryName(filename)
			});
		}

		bool skipUpdate;

		/// <summary>
		/// Called from discovery threads. The first call sets skipUpdate and posts one rebuild to
		/// the WPF dispatcher, or else to the first open WinForms form; further calls return at
		/// once until SimulatorsChangedUI clears the flag.
		/// </summary>
		private void SimulatorsChanged()
		{
			if (skipUpdate) return;
			skipUpdate = true;

			if (Tools.Tools.WindowDispatcher != null)
			{
				Tools.Tools.WindowDispatcher.BeginInvoke(new Action(delegate ()
				{ SimulatorsChangedUI(); }));
			}
			else
			{
				if (System.Windows.Forms.Application.OpenForms != null &&
					System.Windows.Forms.Application.OpenForms.Count > 0)
				{
					System.Windows.Forms.Application.OpenForms[0].BeginInvoke(new Action(delegate ()
					{ SimulatorsChangedUI(); }));
				}
			}
		}

		/// <summary>
		/// Syncs a bound collection in place so existing items keep their UI state. Items missing
		/// from source lose their SelectEvent handler and are removed; new items gain the handler
		/// and are inserted before the first item they compare lower than. Example: dest [A, C]
		/// with new B, where B sorts before C, lands at index 1.
		/// </summary>
		private void UpdateList(ObservableCollection<Simulator> dest, List<Simulator> source)
		{
			lock (dest)
			{
				var list = new List<Simulator>();

				foreach (var s in dest)
				{
					if (!source.Contains(s))
						list.Add(s);
				}

				foreach (var s in list)
				{
					s.SelectEvent -= SelectSimulatorEvent;
					dest.Remove(s);
				}

				foreach (var s in source)
				{
					if (!dest.Contains(s))
					{
						s.SelectEvent += SelectSimulatorEvent;

						bool inserted = false;
						for (int i = 0; i < dest.Count; i++)
						{
							if (s.CompareTo(dest[i]) < 0)
							{
								dest.Insert(i, s);
								inserted = true;
								break;
							}
						}
						if (!inserted)
						{ 
							dest.Add(s);
							// Only items appended at the end are checked: a manikin whose type
							// name contains "3G" and whose comma-separated IP list holds an
							// address starting with 192.168.168. reports one warning with that
							// address and name.
							if(s != null && s.IPList != null)
							{
								if(s.ManikinType.ToString().Contains("3G"))
								{
									foreach(var ip in s.IPList.Split(','))
									{
										
										if (ip.Trim().StartsWith("192.168.168."))
										{
											NetDataLib.ClientWarningManager.get().reportWarning(
												NetDataLib.ClientWarningManager.warning_enum.CheckWifiIpWarning,
												"%ip=" + ip + "¤%name=" + s.Name);
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						// For an item already listed, the matching entry found by ReferringToSame
						// gets the new timestamp and raises its update.
						for (int i = 0; i < dest.Count; i++)
						{
							if (s.ReferringToSame(dest[i]))
							{
								// When the simulator (ipaddress is equal) is advertized before and already a phyical packet
								// was received we don't want to remove it. So we transfer the timestamp of the last physical
								// check.
								dest[i].LastPhysicalCheck = s.LastPhysicalCheck;
								dest[i].OnUpdated();
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Requires case-insensitive equal names, equal IsVirtual, and compatible types: b unknown,
		/// both equal, or both type names sharing the checked prefix. Only b may be unknown, so
		/// callers pass the saved or awaited simulator as b.
		/// </summary>
		public static bool EqualEnoughToConnect(Simulator a, Simulator b)
		{
			if (a.Name.Equals(b.Name, StringComparison.InvariantCultureIgnoreCase))
			{
				if (b.ManikinType == ManikinNameEnum.UnknownManikin || a.ManikinType == b.ManikinType || b.ManikinType.ToString().StartsWith("SimMom") && a.ManikinType.ToString().StartsWith("SimMom"))
				{
					if (a.IsVirtual == b.IsVirtual)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Scans the discovery manager's own list, not the bound collections, for a simulator with
		/// an IP that can connect and auto-connect; the instructor application ignores ones
		/// directly attached to a link box.
		/// </summary>
		public bool IsSimulatorRunning(Simulator savedSim)
		{
			foreach (var simulator in simulatorDiscovery.Simulators)
			{
				if (!String.IsNullOrEmpty(simulator.IP) && simulator.CanConnect)
				{
					if (Tools.Tools.IsInstructorApplication && simulator.IsConnectedDirectlyToSimPadLinkBox)
					{
						continue;
					}

					if (simulator.CanAutoConnect)
					{
						if (EqualEnoughToConnect(simulator, savedSim))
						{
							return true;
						}
					}
				}
			}
			return false;
		}


		/// <summary>
		/// Runs on the UI thread and holds the same lock as UpdateList on the normal collection.
		/// </summary>
		private void SimulatorsChangedUI()
		{
			lock (simulators)
			{
				// Works on a snapshot of the discovery list with null entries removed.
				var availableSims = new List<Simulator>(simulatorDiscovery.Simulators);

				availableSims.RemoveAll(s => s == null);

				var normalSims = new List<Simulator>();
				var virtualSims = new List<Simulator>();
				var otherSims = new List<Simulator>();

				var recents = Tools.Tools.GetRecent(Tools.Tools.RecentType.SelectedSimulators);

				foreach (Simulator s in availableSims)
				{
					try
					{
						// A name found in the recents list gets its stored SortOrder before the
						// groups are sorted.
						if (recents.ContainsKey(s.Name))
							s.SortOrder = recents[s.Name];

						// Ugly special case for unified station/xps task-trainer/sp
						if (s.ManikinType == ManikinNameEnum.StandardizedPatient || s.ManikinType == ManikinNameEnum.TaskTrainer)
						{
							otherSims.Add(s);
						}
						else if (s.IsVirtual)
						{
							virtualSims.Add(s);
						}
						else
						{

							// A 3G-family manikin that is not itself a link box and reports an
							// application version below 8.0.0 stays listed but cannot connect and
							// shows an upgrade subtitle. Example: "7.2.1" is below "8.0.0". A null
							// or unparsable version throws, and the catch below leaves that
							// simulator out of every group.
							if (IsSimMan3GManikin(s.ManikinType) && !s.IsSimPadLinkBox && new Version(s.ApplicationVersion) < new Version("8.0.0"))
							{
								s.CanConnect = false;
								s.ScenarioDescription = Texts.SubTitle_VersionDiffersSimRequiresUpgrade;
							}
							normalSims.Add(s);
						}
					}
					catch (Exception e)
					{
						Log.Info("Problems in discovery: " + e);
					}
				}

				// Saved manual items with a name join the same three groups; they skip the version
				// check.
				var saved = SelectSimulatorAdvViewModel.LoadRecentSimulators();
				foreach (var simulator in saved)
				{
					if (simulator.ManualItemWithName && simulator.Name != null)
					{
						if (recents.ContainsKey(simulator.Name))
							simulator.SortOrder = recents[simulator.Name];

						// Ugly special case for unified station/xps task-trainer/sp
						if (simulator.ManikinType == ManikinNameEnum.StandardizedPatient || simulator.ManikinType == ManikinNameEnum.TaskTrainer)
						{
							otherSims.Add(simulator);
						}
						else if (simulator.IsVirtual)
						{
							virtualSims.Add(simulator);
						}
						else
						{
							normalSims.Add(simulator);
						}
					}
				}

				// Sorting first matters because UpdateList inserts new items relative to the
				// existing order.
				normalSims.Sort();
				virtualSims.Sort();
				otherSims.Sort();

				UpdateList(simulators, normalSims);
				UpdateList(virtualSimulators, virtualSims);
				UpdateList(otherSimulators, otherSims);

				// Auto-connect matching looks at every discovered simulator plus the named manual
				// items, not just the normal group.
				var all = new List<Simulator>();
				all.AddRange(availableSims);
				all.AddRange(saved.Where(s => s.ManualItemWithName && s.Name != null));

				// The first candidate with an IP that can connect and auto-connect and that
				// matches is taken once: the request is cleared and selection is forced. The
				// return leaves skipUpdate set, so later discovery changes are ignored until
				// Start.
				if (attemptConnectSimulator != null)
				{
					foreach (var sim in all)
					{
						if (!String.IsNullOrEmpty(sim.IP) && sim.CanConnect && sim.CanAutoConnect)
						{
							if (EqualEnoughToConnect(sim, attemptConnectSimulator))
							{
								attemptConnectSimulator = null;
								RawSelectSimulatorEvent(sim, GetAutoConnectStartupAction(sim));
								return;
							}
						}
					}
				}
				skipUpdate = false;
			}
		}

		/// <summary>
		/// Checks in order: patient monitor, then direct link-box connection, then a manual item
		/// whose type name lacks "SimMan3G"; anything else, including a manual 3G item, attaches to
		/// an already started application.
		/// </summary>
		private SimulatorDiscoveryManager.StartActionEnum GetAutoConnectStartupAction(Simulator sim)
		{
			if (Tools.Tools.IsPatientMonitor)
			{
				Log.Info("Autoconnecting to ongoing riApp or mcbapp (Is PatientMonitor)");
				return SimulatorDiscoveryManager.StartActionEnum.AlreadyStarted;
			}
			else if (sim.IsConnectedDirectlyToSimPadLinkBox)
			{
				Log.Info("Autoconnecting to SimPad LinkBox by starting riApp: " + sim.Name);
				return SimulatorDiscoveryManager.StartActionEnum.StartSimPadLinkBox;
			}
			else if (sim.ManualItem)
			{
				if (!sim.ManikinType.ToString().Contains("SimMan3G"))
				{
					Log.Info("Autoconnecting to Manual item LinkBox by starting riApp: " + sim.Name);
					return SimulatorDiscoveryManager.StartActionEnum.StartSimPadLinkBox;
				}

			}
			//Default
			Log.Info("Autoconnecting to ongoing riApp: " + sim.Name);
			return SimulatorDiscoveryManager.StartActionEnum.AlreadyStarted;
		}

		Simulator attemptConnectSimulator;
		/// <summary>
		/// The simulator is consumed by the next SimulatorsChangedUI that finds a match, then
		/// cleared.
		/// </summary>
		public void SetAttemptConnectSimulator(Simulator attemptConnectSimulator)
		{
			this.attemptConnectSimulator = attemptConnectSimulator;
		}

		public bool IsSimMan3GManikin(ManikinNameEnum manikin)
		{
			return HelperFunctions.GetSimMan3GSimulatorList().Contains(manikin);
		}

		/// <summary>
		/// Without a connection the back step is allowed. With one it is always refused; confirming
		/// clears the saved simulator from the startup state and restarts the program.
		/// </summary>
		public override bool AllowEnteringBackStep()
		{
			if (!NetClientLib.NetClientManager.sGet().IsConnected())
				return true;

			if (MessageBox.Show(Texts.SimulatorConnectedRestartNow, Tools.Tools.ProgramName,
				MessageBoxButton.OKCancel) == MessageBoxResult.OK)
			{
				var state = StartupState.Load();
				state.Simulator = null;
				StartupState.Save(state);
				Tools.Tools.Restart();
			}
			return false;
		}

		/// <summary>
		/// The clicked item is not used; the selector executable is simply launched.
		/// </summary>
		public void OnClickSelectedWifi(WlanSelectItem item)
		{
			WlanSelect();
		}

		public bool HasWiFi
		{
			get;
			set;
		}

		private Timer _wifiNetworkTick;

		private readonly object wifiLockObject = new object();
		private bool isCheckingWifi = false;
		private Process _activeHostCheckProcess;
		private bool IsWiFiConnected;

		/// <summary>
		/// Ticks every 10 s plus one immediate call; the guard makes an overlapping call log and
		/// return instead of scanning twice.
		/// </summary>
		private void OnWifiNetworkTick(object sender, EventArgs args)
		{
			lock (wifiLockObject)
			{
				if (isCheckingWifi)
				{
					Log.Info("Wifi ticker already locked");
					return;
				}
				isCheckingWifi = true;
			}

			NotifyPropertyChanged(() => ShowFindSimulatorHelpBubble);

			var selectedWifi = SelectedWifiNetwork;

			Tools.Tools.UpdateUICulture();

			bool hasConnectedWifi = false;
			var statusFlags = DaltaRix.Wlan.WlanNetworkStatusFlags.None;

			try
			{
				// A connected network whose name differs from the current selection gets a new
				// item with the click callback; a matching name keeps the existing item.
				using (var list = WlanFactory.CreateWlanNetworkList())
				{
					var networks = list.GetAvailableNetworks(out statusFlags).ToList();
					foreach (var wlanNetwork in networks)
					{
						if (wlanNetwork.IsConnected)
						{
							if (selectedWifi == null || !selectedWifi.Name.Equals(wlanNetwork.Name))
							{
								selectedWifi = new WlanSelectItem(list, wlanNetwork, OnClickSelectedWifi);
							}
							hasConnectedWifi = true;
						}
					}
				}
			}
			catch (Exception e)
			{
				Log.Info("Error iterating interfaces: " + e);
			}
			Log.Info("After wifi ticker timer elapse, Found connected wifi network from available networks: " +
					 hasConnectedWifi);

			// No connected network in the WLAN scan drops the selection, even if one was shown
			// before.
			if (!hasConnectedWifi)
			{
				selectedWifi = null;
			}

			bool hasLAN = false;
			// Starts from the WLAN scan result; any 802.11 interface below also sets it true.
			HasWiFi = selectedWifi != null;

			bool isLANConnected = false;
			bool isWifiConnected = selectedWifi != null;
			try
			{
				// An interface counts as connected when it is up and has both sent and received
				// IPv4 bytes. Every non-wireless interface, loopback and tunnel included, sets
				// hasLAN, but those two types never count as connected.
				foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
					{
						HasWiFi = true;
						if (!isWifiConnected && n.OperationalStatus == OperationalStatus.Up && (n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
							&& (n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
							&& (n.GetIPv4Statistics().BytesSent > 0 && (n.GetIPv4Statistics().BytesReceived > 0)))
							isWifiConnected = true;
					}
					else
					{
						hasLAN = true;
						if (!isLANConnected && n.OperationalStatus == OperationalStatus.Up && (n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
							&& (n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
							&& (n.GetIPv4Statistics().BytesSent > 0 && (n.GetIPv4Statistics().BytesReceived > 0)))
							isLANConnected = true;
					}
				}

				// Keeps its previous value when enumerating interfaces throws.
				IsWiFiConnected = isWifiConnected;
			}
			catch (Exception e)
			{
				Log.Error(e, "Error iterating interfaces");
			}
			Log.Info("WiFi Connected status : " + IsWiFiConnected);

			// Released before the UI post so the next tick may scan while this UI update is still
			// pending.
			lock (wifiLockObject)
			{
				isCheckingWifi = false;
			}

			// Needs to run in the UI thread: 
			Tools.Tools.RunOnUIThread(() =>
			{
				try
				{
					if (hasLAN && isLANConnected)
					{
						LANStatus = Texts.LAN_Connected;
					}
					else if (hasLAN && !isLANConnected)
					{
						LANStatus = Texts.LAN_NotConnected;
					}
					else
					{
						LANStatus = Texts.LAN_NotAvailable;
					}

					if (HasWiFi && isWifiConnected)
					{
						// Interface statistics can report WiFi as connected while the WLAN scan
						// found no network; the previous selection is kept then.
						if (selectedWifi != null)
						{
							SelectedWifiNetwork = selectedWifi;
						}
						WiFiStatus = Texts.WiFi_Connected;
					}
					else if (HasWiFi && !isWifiConnected)
					{
						SelectedWifiNetwork = selectedWifi;
						WiFiStatus = Texts.WiFi_NotConnected;
					}
					else
					{
						SelectedWifiNetwork = selectedWifi;
						WiFiStatus = Texts.WiFi_NotAvailable;
					}

					if (SelectedWifiNetwork != null)
					{
						var currentNetwork = GetCurrentNetwork();

						if (currentNetwork == null)
						{
							SignalStrengthStep = Int32.MaxValue;
						}
						else
						{
							int strength = currentNetwork.GetSignalStrength();
							// Integer division gives buckets of 25 shifted by 15. Example:
							// strength 60 gives 75/25 = 3, strength 10 gives 1, strength 100 gives
							// 4.
							int step = (strength + 15) / 25;
							SignalStrengthStep = step;
						}
					}
					else
					{
						SignalStrengthStep = Int32.MaxValue;
					}
					Log.Info("Selected Wifi Network found after wifi ticker elapsed: " + SelectedWifiNetwork);
					Log.Info("Network interface type Wifi: " + HasWiFi);
					NotifyPropertyChanged(() => HasWiFi);

					// Only timer ticks pass a sender, so the initial call from Start leaves this
					// flag as Start set it.
					if (sender != null)
					{
						HasNoPatientSimulator = Simulators.Count == 0;
					}
				}
				catch (Exception e)
				{
					Log.Info(String.Format("Error in wifi update thread: {0}", e));
				}
			});
		}

		/// <summary>
		/// Scans the WLAN list again and returns the first connected network, or null when none is
		/// connected or the scan throws.
		/// </summary>
		private IWlanNetwork GetCurrentNetwork()
		{
			using (var list = WlanFactory.CreateWlanNetworkList())
			{
				var statusFlags = WlanNetworkStatusFlags.None;
				try
				{
					foreach (var wlanNetwork in list.GetAvailableNetworks(out statusFlags))
					{
						if (wlanNetwork.IsConnected)
						{
							return wlanNetwork;
						}
					}
				}
				catch (Exception e)
				{
					Log.Info("Error iterating interfaces: " + e);
				}

				return null;
			}
		}
	}
}
