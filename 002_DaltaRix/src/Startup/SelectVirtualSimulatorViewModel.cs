using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using Lleap.Ui.Base.Tools;
using DaltaRix.Resources;
using DaltaRix.SimulatorDiscovery;
using DaltaRix.Tools;
using DaltaRix.Wizard;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static System.Math;
using System.Threading;
using System.Windows.Input;

namespace DaltaRix.Startup
{
	/// <summary>
	/// Wizard step for selecting a virtual simulator type
	/// </summary>
	public class SelectVirtualSimulatorViewModel : WizardStep
	{
		ManikinNameEnum? autoStartManikin; // auto start virtual start
		VirtualSimulator virtualSimulator;
		/// <summary>
		/// Flips on each toggle command, and the lists are rebuilt to match.
		/// </summary>
		bool showRASimManikins; // Toggle between virtual ALS / BLS and SimMan/3G variants

		public SelectVirtualSimulatorViewModel(LleapEventHubHandlerService lleapEventHubHandlerService) : this(lleapEventHubHandlerService, null)
		{
		}

		public SelectVirtualSimulatorViewModel(LleapEventHubHandlerService lleapEventHubHandlerService, ManikinNameEnum? autoStart = null) : base(lleapEventHubHandlerService)
		{
			autoStartManikin = autoStart;
			this.HasHeader = false;
			// Back skips over this step, because it is only an intermediate chooser.
			this.SkipOnBack = true;
			BuildSimulatorLists();
		}

		/// <summary>
		/// Get a sorted list of virtual simulator types
		/// </summary>
		/// <param name="showRASimManikins">Include the RA simulators (ALS/BLS) in the list</param>
		/// <returns></returns>
		public static List<ManikinNameEnum> GetVirtualSimulatorList(bool showRASimManikins)
		{
			return HelperFunctions.GetVirtualSimulatorList(showRASimManikins);
		}

		ObservableCollection<VirtualSimulator> virtualSimulatorsLeft = new ObservableCollection<VirtualSimulator>();
		ObservableCollection<VirtualSimulator> virtualSimulatorsRight = new ObservableCollection<VirtualSimulator>();
		private void BuildSimulatorLists()
		{
			// Retrieve all available virtual simulator types
			List<ManikinNameEnum> selectableManikins = GetVirtualSimulatorList(showRASimManikins);

			// Manikin types that are offered in more than one variant
			Dictionary<ManikinNameEnum, List<VirtualSimulatorVariant>> availableVariants = new Dictionary<ManikinNameEnum, List<VirtualSimulatorVariant>>();
			List<VirtualSimulatorVariant> simMan3GVariants = new List<VirtualSimulatorVariant>
			{
				new VirtualSimulatorVariant(ManikinNameEnum.SimMan3G, Simulator.GetManikinDisplayName(ManikinNameEnum.SimMan3G), new List<string> { "3GClassic" }),
				new VirtualSimulatorVariant(ManikinNameEnum.SimMan3G, Simulator.GetManikinDisplayName(ManikinNameEnum.SimMan3G) + " PLUS", new List<string> { "3G+" }),
			};
			availableVariants[ManikinNameEnum.SimMan3G] = simMan3GVariants;

			// Prepare for sorting virtual simulator types in two columns
			int leftMax = (int)Round((selectableManikins.Count + availableVariants.Keys.Count) / 2.0);

			// View models for virtual simulator
			virtualSimulatorsLeft.Clear();
			// Both calls sort the same names against the same recent-use data, so the left list
			// takes the first leftMax entries and the right list takes the rest. Each call creates
			// its own VirtualSimulator instances.
			AddVirtualSimulators(ref virtualSimulatorsLeft, ref selectableManikins, leftMax, true, availableVariants);
			virtualSimulatorsRight.Clear();
			AddVirtualSimulators(ref virtualSimulatorsRight, ref selectableManikins, leftMax, false, availableVariants);
		}

		public VirtualSimulator VirtualSimulator
		{
			get { return virtualSimulator; }
			set
			{
				// Reference comparison, so re-selecting the same instance does not raise a change
				// notification again.
				if (virtualSimulator == value)
				{
					// No change
					return;
				}

				// Just save the reference, as it will all be reported/setup later upon leaving this step
				virtualSimulator = value;
				// Ready for next step
				IsReadyForNext = true;

				NotifyPropertyChanged(() => VirtualSimulator);
			}
		}

		/// <summary>
		/// Read only collection of controls to display in left column
		/// </summary>
		public ObservableCollection<VirtualSimulator> VirtualSimulatorsLeft
		{
			get { return virtualSimulatorsLeft; }
		}
		/// <summary>
		/// Read only collection of controls to display in right column
		/// </summary>
		public ObservableCollection<VirtualSimulator> VirtualSimulatorsRight
		{
			get { return virtualSimulatorsRight; }
		}

		private void AddVirtualSimulators(ref ObservableCollection<VirtualSimulator> list, ref List<ManikinNameEnum> selectableManikins, int leftMax, bool FirstHalf, Dictionary<ManikinNameEnum, List<VirtualSimulatorVariant>> availableVariants)
		{
			// Sort manikins based on recent manikin usage

			list.Clear();

			int addedCount = 0;
			List<VirtualSimulator> virtualSimulators = new List<VirtualSimulator>();
			// Recent use is keyed by display name, so SimMan3G and its PLUS variant are ranked
			// separately.
			Dictionary<string, int> recent = Tools.Tools.GetRecent(Tools.Tools.RecentType.SelectedVirtualSimulators);
			foreach (var manikin in selectableManikins)
			{
				List<VirtualSimulatorVariant> variants = new List<VirtualSimulatorVariant>();
				if (availableVariants.ContainsKey(manikin))
				{
					variants.AddRange(availableVariants[manikin]);
				}
				else
				{
					// Normal - one variant only
					variants.Add(new VirtualSimulatorVariant(manikin, Simulator.GetManikinDisplayName(manikin), new List<string>()));
				}

				foreach (var variant in variants)
				{
					string name = variant.Name;
					VirtualSimulator newSimulator =
						new VirtualSimulator(name, manikin, "", string.Format(Texts.StartVirtual1, name), variant.Features);
					newSimulator.SelectEvent += SelectEvent;

					// Entries with no recent record keep their default SortOrder.
					int sortOrder;
					if (recent.TryGetValue(newSimulator.Name, out sortOrder))
					{
						newSimulator.SortOrder = sortOrder;
					}

					virtualSimulators.Add(newSimulator);
				}
			}

			// The order comes from VirtualSimulator's own comparison, using the SortOrder set
			// above.
			virtualSimulators.Sort();

			foreach (var simulator in virtualSimulators)
			{
				if (FirstHalf)
				{
					if (list.Count < leftMax)
					{
						list.Add(simulator);
						addedCount += 1;
					}
				}
				else
				{
					// The first leftMax sorted entries are counted but skipped, because they
					// belong to the left column.
					if (addedCount >= leftMax)
					{
						list.Add(simulator);
						addedCount += 1;
					}
					else
					{
						addedCount += 1;
					}
				}
			}
		}

		/// <summary>
		/// Event handler for the virtual simulator controls. Stores the selection and continues the startup sequence.
		/// </summary>
		/// <param name="virtualSimulator"></param>
		private void SelectEvent(VirtualSimulator virtualSimulator)
		{
			// When a selection is made, store it for future recollection
			Tools.Tools.SaveRecent(Tools.Tools.RecentType.SelectedVirtualSimulators, virtualSimulator.Name);

			// Trigger the drop-down visual feedback
			this.VirtualSimulator = virtualSimulator;

			// Go to next step automatically
			this.Next();
		}

		public override void Start(CancellationToken cancellationToken)
		{
			// Next is enabled immediately, so the step never blocks on a selection that auto-start
			// may make.
			this.IsReadyForNext = true;

			if (autoStartManikin.HasValue)
			{
				Tools.Tools.RunOnUIThread(new Action(() =>
				{
					// Checked again inside the UI-thread action, because an earlier run may
					// already have cleared the value.
					if (autoStartManikin.HasValue)
					{
						foreach (var virtualSim in this.VirtualSimulatorsLeft)
						{
							if (virtualSim.ManikinType == autoStartManikin.Value)
							{
								// Stop any autoStart action
								autoStartManikin = null;

								// The value is cleared before selecting, so returning to this step
								// does not auto-start it a second time.
								SelectEvent(virtualSim);
								return;
							}
						}

						foreach (var virtualSim in this.VirtualSimulatorsRight)
						{
							if (virtualSim.ManikinType == autoStartManikin.Value)
							{
								// Stop any autoStart action
								autoStartManikin = null;

								SelectEvent(virtualSim);
								return;
							}
						}

						// Only one attempt, then reset
						autoStartManikin = null;
					}
				}));
			}
		}


		void PerformBack()
		{
			this.Back();
		}

		/// <summary>
		/// Get a back command that calls the wizard view model to automatically display the previous step in the sequence.
		/// </summary>
		public ICommand BackCommand
		{
			get
			{
				return new RelayCommand((p) => { PerformBack(); });
			}
		}

		void PerformVirtualToggle()
		{
			showRASimManikins = !showRASimManikins;

			// The two collection instances are kept and only refilled, so bindings stay attached.
			// The notifications below still make the views refresh.
			BuildSimulatorLists();

			NotifyPropertyChanged(() => VirtualSimulatorsLeft);
			NotifyPropertyChanged(() => VirtualSimulatorsRight);
		}

		/// <summary>
		/// Get a virtual simulator display toggle command that changes between the display of ALS/BLS simulators and SimMan/3G ones.
		/// </summary>
		public ICommand ToggleManikinsInViewCommand
		{
			get
			{
				return new RelayCommand((p) => { PerformVirtualToggle(); });
			}
		}
	}
}
