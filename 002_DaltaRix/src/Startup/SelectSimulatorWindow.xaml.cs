using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using Lleap.Ui.Base.Bases.Windows;
using Lleap.Ui.Base.Tools;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using static DaltaRix.SimulatorDiscovery.SimulatorDiscoveryManager;
using static DaltaRix.Tools.Tools;
using DaltaRix.Resources;
using DaltaRix.SimulatorDiscovery;
using DaltaRix.Wizard;
using System.Windows.Controls;
using System.ComponentModel;

namespace DaltaRix.Startup
{
	/// <summary>
	/// Interaction logic for SelectSimulatorWindow.xaml
	/// </summary>
	public partial class SelectSimulatorWindow : LleapBaseWindow
	{
		/// <summary>
		/// Publishes this window's dispatcher through Tools so that code off the UI thread can
		/// marshal work back to it.
		/// </summary>
		public SelectSimulatorWindow(LleapEventHubHandlerService lleapEventHubHandlerService) : base(lleapEventHubHandlerService)
		{
			InitializeComponent();
			Tools.Tools.WindowDispatcher = this.Dispatcher;
		}
		public Simulator Simulator { get { return state.Simulator; } }

		// Prepare the startup sequence info
		private StartupState state = new StartupState();
		private StartupStateHeaderViewModel startupStateHeaderViewModel = new StartupStateHeaderViewModel();
		private SelectSimulatorViewModel selectSimulatorViewModel = new SelectSimulatorViewModel();
		public void SetAttemptConnectSimulator(Simulator simulator)
		{
			selectSimulatorViewModel.SetAttemptConnectSimulator(simulator);
		}
		
		/// <summary>
		/// Despite the name, this opens the window modelessly through Show and returns at once.
		/// </summary>
		public void ShowDialog()
		{
			this.Show();
		}

		private WizardManager _manager;
		public void Show()
		{
			
			// A null step makes WizardManager ask GetNextStartupStep for the first step, which is
			// the simulator selection.
			_manager = new WizardManager(GetNextStartupStep, this);
			// Start a new wizard sequence
			_manager.Start(step, true, null);

			// Register the application state/progress
			StartupState.Save(state);
		}

		private WizardStep step; // start with no step - WizardManager will do the first call on winwdow show!

		/// <summary>
		/// Returning false from ClosingHandler cancels the close and keeps the wizard open.
		/// </summary>
		private new void Window_Closing(object sender, CancelEventArgs e)
		{
			WizardViewModel wizardVM = this.DataContext as WizardViewModel;

			// Check for PowerOff and CancelSave
			e.Cancel = !wizardVM.ClosingHandler();
		}

		// Mouse drag handling, for window with no border!
		/// <summary>
		/// Handler for the MouseLeftButtonDown event of the window.
		/// When the button is pressed on the body of the window, this method will let the user drag the window by calling Window.DragMove().
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StartDragMove(object sender, MouseButtonEventArgs e)
		{
			{
				// Check if mouse pointer source element is within the body of main window
				// Easiest way is to check if it is BorderElement or Grid element
				// If this condition exist, we allows the user to drag the main window around

				IInputElement source = e.MouseDevice.Target;
				// Drags start only from plain layout or text elements, so buttons and other
				// controls still get their clicks.
				if (source is Border || source is Grid || source is TextBlock)
				{
					this.DragMove();
				}
			}
		}

		/// <summary>
		/// Every step passes through here, including the re-entry from the advanced step, so any
		/// step with a header gets the shared header view model.
		/// </summary>
		private WizardStep GetNextStartupStep(WizardStep step, Stack<WizardStep> previousSteps)
		{
			WizardStep newStep = GetNextStartupStep_Raw(step, previousSteps);
			// Insert the header in all steps
			if (newStep != null && newStep.HasHeader)
			{
				newStep.Header = startupStateHeaderViewModel;
			}

			return newStep;
		}
		private WizardStep GetNextStartupStep_Raw(WizardStep step, Stack<WizardStep> previousSteps)
		{
			// Null is checked first, so the GetType call in the final throw never runs on null.
			if (step == null)
			{
				// Since there is no step existing, we start with the Simulator select step
				return selectSimulatorViewModel;
			}
			else if (step is SelectSimulatorViewModel)
			{
				SelectSimulatorViewModel selectSimulatorViewModel = step as SelectSimulatorViewModel;
				if (selectSimulatorViewModel.IsAdvancedOptions)
				{
					return new SelectSimulatorAdvViewModel(this.LleapEventHubHandlerService);
				}
				else if (selectSimulatorViewModel.StartAction == StartActionEnum.SelectVirtual)
				{
					return new SelectVirtualSimulatorViewModel(this.LleapEventHubHandlerService);
				}
				else
				{
					// In the instructor application, a birthing simulator reached through the link
					// box first asks for a delivery method.
					if (Tools.Tools.IsInstructorApplication && selectSimulatorViewModel.StartAction == StartActionEnum.StartSimPadLinkBox && selectSimulatorViewModel.SelectedSimulator.ManikinType == ManikinNameEnum.SimMomGroup)
					{
						return new SelectDeliveryMethodViewModel(this.LleapEventHubHandlerService);
					}
					else
					{
						// Recorded now, so Simulator is set even if the start step never
						// completes.
						state.Simulator = selectSimulatorViewModel.SelectedSimulator;
						return new StartSimulatorViewModel(selectSimulatorViewModel.SimulatorDiscovery, selectSimulatorViewModel.StartAction, selectSimulatorViewModel.SelectedSimulator, this, null, null, this.LleapEventHubHandlerService);
					}
				}

			}
			else if (step is SelectSimulatorAdvViewModel)
			{
				SelectSimulatorAdvViewModel selectAdvViewModel = step as SelectSimulatorAdvViewModel;
				// Simulator received, assume it is OK
				SelectSimulatorViewModel selectSimulatorViewModel = WizardManager.FindPreviousStep<SelectSimulatorViewModel>(previousSteps);
				// Update SelectSimulator view/state
				selectSimulatorViewModel.SelectedSimulator = selectAdvViewModel.Simulator;
				// Clears the flag before re-running the selection branch. Otherwise it would route
				// straight back to the advanced step.
				selectSimulatorViewModel.IsAdvancedOptions = false;

				return GetNextStartupStep(selectSimulatorViewModel, previousSteps);
			}
			else if (step is SelectVirtualSimulatorViewModel)
			{
				SelectVirtualSimulatorViewModel selectVirtualViewModel = step as SelectVirtualSimulatorViewModel;
				// Simulator received, assume it is OK
				SelectSimulatorViewModel selectSimulatorViewModel = WizardManager.FindPreviousStep<SelectSimulatorViewModel>(previousSteps);

				// The header and the selected simulator both take the virtual type, so later steps
				// see the virtual type and not the previously detected one.
				startupStateHeaderViewModel.ManikinType =
					selectSimulatorViewModel.SelectedSimulator.ManikinType =
					selectVirtualViewModel.VirtualSimulator.ManikinType;

				if (selectVirtualViewModel.VirtualSimulator.ManikinType == ManikinNameEnum.SimMomGroup)
				{
					return new SelectDeliveryMethodViewModel(this.LleapEventHubHandlerService);
				}
				else
				{
					return new StartSimulatorViewModel(selectSimulatorViewModel.SimulatorDiscovery, StartActionEnum.StartVirtual, selectSimulatorViewModel.SelectedSimulator, this, null, selectVirtualViewModel.VirtualSimulator, this.LleapEventHubHandlerService);
				}
			}
			else if (step is SelectDeliveryMethodViewModel)
			{
				SelectDeliveryMethodViewModel selectDeliveryMethodViewModel = step as SelectDeliveryMethodViewModel;
				// Simulator received, assume it is OK
				SelectSimulatorViewModel selectSimulatorViewModel = WizardManager.FindPreviousStep<SelectSimulatorViewModel>(previousSteps);

				// Only PortableWall maps to the portable variant. Every other delivery method
				// falls back to SimMomGroup.
				startupStateHeaderViewModel.ManikinType =
					selectSimulatorViewModel.SelectedSimulator.ManikinType =
					((selectDeliveryMethodViewModel.DeliveryMethod == Communication.DeliveryMethodEnum.PortableWall) ?
					ManikinNameEnum.SimMomGroupPortable : ManikinNameEnum.SimMomGroup);
				// Current:
				// portableWall
				// portable
				// wall
				// tablet

				StartActionEnum startAction = selectSimulatorViewModel.StartAction;
				// The virtual path reaches this step still carrying SelectVirtual, which is not a
				// start action, so it is translated here.
				if (startAction == StartActionEnum.SelectVirtual)
				{
					startAction = StartActionEnum.StartVirtual;
				}

				return new StartSimulatorViewModel(selectSimulatorViewModel.SimulatorDiscovery, startAction,
					selectSimulatorViewModel.SelectedSimulator, this, null, null, this.LleapEventHubHandlerService);
			}
			else if (step is StartSimulatorViewModel)
			{
				StartSimulatorViewModel simViewModel = step as StartSimulatorViewModel;
				startupStateHeaderViewModel.ManikinType = simViewModel.Simulator.ManikinType;

				// Update and save the Simulator state
				state.Simulator = simViewModel.Simulator;
				{
					// Returning null ends the wizard sequence.
					return null;
				}
			}

			// Reached only for a step type this sequence never creates.
			throw new ArgumentOutOfRangeException("StartupManager.GetNextStep(): Failed to find next step to " + step.GetType());
		}
	}
}
