/*
 * Drives a wizard as a stack of visited steps, with the current step on top, and exposes the
 * navigation commands the window binds to. Each step's Start is queued on BackgroundThread. When
 * it completes, the wizard either shows an error step or, for ForceNext or ContinueImmediately
 * steps, advances on its own. NextStep asks the GetNextStepDelegate for the following step,
 * BackStep pops back past SkipOnBack steps, and closing stops the current step, cancels background
 * work and raises Closed.
 */
using DaltaRix.Resources;
using DaltaRix.Tools;
using Lleap.Ui.Base.Bases;
using Lleap.Ui.Base.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace DaltaRix.Wizard
{
	public class WizardViewModel : PropertyChangedBase
	{
		private readonly GetNextStepDelegate getNextStep;

		/// <summary>
		/// Static, so every instance shares it, and each step is given the window of the most
		/// recently constructed view model.
		/// </summary>
		private static Window window;
		private const int IsRunningCheckTimeout = 5000;
		private const int IsRunningCheckPeriod = 50;

		private WizardStep currentStep;

		/// <summary>
		/// Re-subscribes to BackgroundThread changes, which ClosingHandler removes, without
		/// creating a duplicate, and then empties the history.
		/// </summary>
		private void Clear()
		{
			BackgroundThread.Instance.PropertyChanged -= BackgroundThread_PropertyChanged;
			BackgroundThread.Instance.PropertyChanged += BackgroundThread_PropertyChanged;

			backSteps.Clear();
		}

		public string ApplicationTitle => Tools.Tools.ProgramName;

		Stack<WizardStep> backSteps = new Stack<WizardStep>();
		/// <summary>
		/// Stays true unless CloseHandler(false) runs when the wizard finishes; the Close command
		/// keeps it true.
		/// </summary>
		private bool canceled = true;
		public WizardViewModel(Window aWnd, GetNextStepDelegate getNextStep)
		{
			window = aWnd;
			this.getNextStep = getNextStep;
		}

		public bool Start(WizardStep step)
		{
			canceled = true;
			Log.Info("Start wizard");

			Clear();

			if (step == null)
			{
				CurrentStep = null;

				NextStep();
			}
			else
			{
				StartStep(step);
			}

			return true;
		}

		private void BackgroundThread_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged(() => IsNextEnabled);
			NotifyPropertyChanged(() => IsBackEnabled);
		}

		public BackgroundThread BackgroundThread => BackgroundThread.Instance;

		public Stack<WizardStep> BackSteps => backSteps;

		private void NextStep()
		{
			// Waits up to 5000 ms, as 100 sleeps of 50 ms on the calling thread, for the running
			// item to finish. IsRunning is cleared before a Done callback runs, so a call from
			// there normally does not wait.
			for (int timeElapsed = IsRunningCheckTimeout; BackgroundThread.Instance.IsRunning && timeElapsed > 0; timeElapsed -= IsRunningCheckPeriod)
			{
				Thread.Sleep(IsRunningCheckPeriod);
			}
			if (BackgroundThread.Instance.IsRunning)
			{
				MessageBox.Show(Texts.CannotGoNextWhenProcessRunning);
				return;
			}

			if (IsFinal)
			{
				CloseHandler(false);
				return;
			}

			// Copying a Stack reverses it, and the catch copies it again, which restores the
			// original order.
			Stack<WizardStep> originalBackSteps = new Stack<WizardStep>(backSteps);
			try
			{
				if (CurrentStep != null)
					currentStep.Stop(StopMethod.Next);

				WizardStep wizardStep = getNextStep.Invoke(CurrentStep, backSteps);
				// A null step from the delegate ends the wizard as completed rather than canceled.
				if (wizardStep == null)
				{
					CloseHandler(false);
					return;
				}

				wizardStep.WizardWindow = window;
				StartStep(wizardStep);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "MainViewModel.NextStep() failed");
				backSteps = new Stack<WizardStep>(originalBackSteps);
				StartStep(GetError(ex, Texts.Exception, Texts.ExceptionOccurred));
			}
		}

		private static WizardStep GetError(Exception ex, string message, string details)
		{
			return new ErrorViewModel(ex, message, details) {IsFinal = true};
		}

		private void StartStep(WizardStep nextStep)
		{
			if (backSteps.Count == 0)
			{
				nextStep.CanGoBack = false;
			}
			backSteps.Push(nextStep);
			CurrentStep = nextStep;

			StartCurrentStep(false);
		}

		private void StartCurrentStep(bool isBackStep)
		{
			// Removing the handlers before adding them keeps one of each when a step is restarted
			// after Back.
			CurrentStep.IsReadyForNextChanged -= CurrentStep_IsReadyForNextChanged;
			CurrentStep.NextEvent -= CurrentStep_NextEvent;
			CurrentStep.BackEvent -= CurrentStep_BackEvent;
			CurrentStep.RetryEvent -= CurrentStep_RetryEvent;

			// Reset so that Next stays disabled until the step marks itself ready again.
			CurrentStep.IsReadyForNext = false;

			CurrentStep.IsReadyForNextChanged += CurrentStep_IsReadyForNextChanged;
			CurrentStep.NextEvent += CurrentStep_NextEvent;
			CurrentStep.BackEvent += CurrentStep_BackEvent;
			CurrentStep.RetryEvent += CurrentStep_RetryEvent;

			Log.Info("Starting step : " + CurrentStep.GetType());

			BackgroundThread.Instance.Enqueue(
				CurrentStep.Start,
				(canceled, ex) =>
				{
					// This callback runs through the UI dispatch helper. After an error the error
					// step is started, and since CurrentStep now refers to it, its own flags
					// decide whether to advance.
					if (ex != null)
					{
						Log.Error(ex, "Exception in wizard step");
						StartStep(GetError(ex, Texts.Exception, Texts.ExceptionOccurred));
					}

					if (canceled)
					{
						MessageBox.Show(Texts.RunningWasCanceled);
						return;
					}

					// Steps re-entered through Back never advance on their own, so a ForceNext
					// step does not push the user forward again.
					if (!isBackStep)
					{
						if (CurrentStep.ForceNext || CurrentStep.ContinueImmediately)
						{
							NextStep();
						}
					}

				});
		}

		private void CurrentStep_NextEvent(WizardStep sender)
		{
			NextStep();
		}

		private void CurrentStep_BackEvent(WizardStep sender)
		{
			BackStep();
		}

		// Called from the CurrentStep.RetryEvent.  
		private void CurrentStep_RetryEvent(WizardStep sender)
		{
			// Restarts the wizard from the first step the delegate returns and discards the
			// history.
			Start(null);
		}

		private void CurrentStep_IsReadyForNextChanged(WizardStep sender)
		{
			NotifyPropertyChanged(() => IsNextEnabled);
		}

		private void BackStep()
		{
			// The restarted step's Start is queued behind the cancelled item, because items run
			// one at a time. The snapshot below keeps the same order: Reverse yields the steps
			// bottom-first and pushing restores them. Example: with history A, B (SkipOnBack), C
			// and C current, C is stopped and popped, B is skipped, and A becomes current and runs
			// Start again. The bottom step is never skipped.
			BackgroundThread.Instance.Cancel();

			Stack<WizardStep> tempObjectStack = new Stack<WizardStep>();
			foreach (WizardStep wizardStep in backSteps.Reverse())
			{
				tempObjectStack.Push(wizardStep);
			}

			if (backSteps.Count > 1)
			{
				CurrentStep.Stop(StopMethod.Back);
				backSteps.Pop(); //Current step

				WizardStep previousStep = backSteps.Peek();
				while (previousStep.SkipOnBack && backSteps.Count > 1)
				{
					backSteps.Pop(); //Skip previous step
					previousStep = backSteps.Peek();
				}
				
				if(!backSteps.Peek().AllowEnteringBackStep())
				{
					// The landing step refused, so the full history is restored and the current
					// step, already stopped, is started again.
					backSteps = tempObjectStack;
					StartCurrentStep(true);
					return;
				}
				CurrentStep = previousStep;

				StartCurrentStep(true);
			}
			else
			{
				CurrentStep = null;
			}
		}

		public bool CanGoBack => currentStep == null ? false : currentStep.CanGoBack;

		public bool CanClose => currentStep == null ? true : currentStep.CanClose;

		public WizardStep CurrentStep
		{
			get { return currentStep; }
			set
			{
				if (currentStep == value)
				{
					return;
				}

				// Handlers are detached from the outgoing step here, and StartCurrentStep attaches
				// them to the new one.
				if (currentStep != null)
				{
					currentStep.IsReadyForNextChanged -= CurrentStep_IsReadyForNextChanged;
					currentStep.NextEvent -= CurrentStep_NextEvent;
					currentStep.BackEvent -= CurrentStep_BackEvent;
					currentStep.RetryEvent -= CurrentStep_RetryEvent;
				}

				currentStep = value;

				NotifyPropertyChanged(() => IsBackEnabled);
				NotifyPropertyChanged(() => IsNextEnabled);
				NotifyPropertyChanged(() => CurrentStep);

				NotifyPropertyChanged(() => NextText);
				NotifyPropertyChanged(() => Title);
				NotifyPropertyChanged(() => CanGoBack);
				NotifyPropertyChanged(() => CanClose);
			}
		}

		public string Title => currentStep == null ? null : currentStep.Title;

		public string NextText
		{
			get
			{
				if (CurrentStep != null)
				{
					if (CurrentStep.IsFinal) return Texts.Close;
					if (CurrentStep.IsNextApply) return Texts.Apply;
				}
				return Texts.Next;
			}
		}

		private bool IsFinal => CurrentStep != null && CurrentStep.IsFinal;

		public bool IsNextEnabled
		{
			get
			{
				// Next is disabled while any background item runs, and a final step is always
				// enabled so that it can close the wizard.
				if (BackgroundThread.Instance.IsRunning)
				{
					return false;
				}

				if (CurrentStep == null)
				{
					return false;
				}

				if (CurrentStep.IsFinal)
				{
					return true;
				}

				return CurrentStep.IsReadyForNext;
			}
		}

		public bool IsBackEnabled
		{
			get
			{
				if (CurrentStep == null)
				{
					return false;
				}

				if (CurrentStep.IsFinal)
				{
					return false;
				}

				if (!CurrentStep.CanGoBack)
				{
					return false;
				}

				return backSteps.Count > 1;  // the 'first' page should always have back disabled.
			}
		}

		private void Next()
		{
			NextStep();
		}

		private void Back()
		{
			BackStep();
		}

		public bool Canceled => canceled;

		private void CloseHandler(bool userClosed)
		{
			// userClosed becomes Canceled: true for the Close command, false when the wizard
			// finishes.
			canceled = userClosed;
			ClosingHandler();
			Closed?.Invoke();
		}

		public event Action Closed;

		public bool ClosingHandler()
		{
			if (CurrentStep != null)
			{
				CurrentStep.IsReadyForNextChanged -= CurrentStep_IsReadyForNextChanged;
				CurrentStep.NextEvent -= CurrentStep_NextEvent;
				CurrentStep.BackEvent -= CurrentStep_BackEvent;
				CurrentStep.RetryEvent -= CurrentStep_RetryEvent;

				CurrentStep.Stop(StopMethod.Close);
			}

			if (BackgroundThread != null)
			{
				BackgroundThread.Cancel();
			}
			BackgroundThread.Instance.PropertyChanged -= BackgroundThread_PropertyChanged;

			return true;
		}

		public ICommand NextCommand => new RelayCommand(_ => { Next(); });
		public ICommand BackCommand => new RelayCommand(_ => { Back(); });
		public ICommand CloseCommand => new RelayCommand(_ => CloseHandler(true));
	}
}
