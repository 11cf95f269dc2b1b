/*
 * Base class for wizard pages. Each step exposes bindable display and navigation flags, does its
 * work in Start on the background thread, and signals the view model through its Next, Back and
 * Retry events. While a step is current the view model listens to these events. It reads
 * IsReadyForNext, ForceNext, ContinueImmediately and SkipOnBack to decide navigation, and calls
 * Stop with the reason the step is being left.
 */
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using Lleap.Ui.Base.Bases;
using System;
using System.Threading;
using System.Windows;

namespace DaltaRix.Wizard
{
	public abstract class WizardStep : PropertyChangedBase
	{
		protected readonly LleapEventHubHandlerService _lleapEventHubHandlerService;
		
		private WizardMessage wizardMessage;
		public WizardMessage WizardMessage
		{
			get => wizardMessage;
			protected set
			{
				if (wizardMessage == value) { return; }
				wizardMessage = value;
				NotifyPropertyChanged(() => WizardMessage);
			}
		}
		public Window WizardWindow { get; set; }
		private bool hasHeader = true;
		public bool HasHeader
		{
			get => hasHeader;
			protected set => hasHeader = value;
		}
		private PropertyChangedBase header;
		public PropertyChangedBase Header
		{
			get => header;
			set
			{
				if (header == value) { return; }
				header = value;
				NotifyPropertyChanged(() => Header);
			}
		}
		protected bool showAppTitle;
		public bool ShowAppTitle => showAppTitle;
		private string title;
		public string Title
		{
			get => title;
			set
			{
				if (title == value) { return; }
				title = value;
				NotifyPropertyChanged(() => Title);
			}
		}
		private bool isFinal;
		public bool IsFinal
		{
			get => isFinal;
			set
			{
				if (isFinal == value) { return; }
				isFinal = value;
				NotifyPropertyChanged(() => IsFinal);
			}
		}
		private bool isNextApply;
		public bool IsNextApply
		{
			get => isNextApply;
			set
			{
				if (isNextApply == value) { return; }
				isNextApply = value;
				NotifyPropertyChanged(() => IsNextApply);
			}
		}
		private bool canGoBack = true;
		public bool CanGoBack
		{
			get => canGoBack;
			set
			{
				if (canGoBack == value) { return; }
				canGoBack = value;
				NotifyPropertyChanged(() => CanGoBack);
			}
		}

		/// <summary>
		/// Unlike most setters here, it notifies even when the value is unchanged.
		/// </summary>
		private bool canClose = true;
		public bool CanClose
		{
			get => canClose;
			set
			{
				canClose = value;
				NotifyPropertyChanged(() => CanClose);
			}
		}

		private bool isReadyForNext = false;
		public bool IsReadyForNext
		{
			get => isReadyForNext;
			set
			{
				if (isReadyForNext == value) { return; }
				isReadyForNext = value;
				// Only a real change gets here, and IsReadyForNextChanged fires before
				// PropertyChanged.
				IsReadyForNextChanged?.Invoke(this);
				NotifyPropertyChanged(() => IsReadyForNext);
			}
		}
		private bool skipOnBack = false;
		public bool SkipOnBack
		{
			get => skipOnBack;
			set
			{
				if (skipOnBack == value) { return; }
				skipOnBack = value;
				NotifyPropertyChanged(() => SkipOnBack);
			}
		}
		private bool forceNext = false;
		public bool ForceNext
		{
			get => forceNext;
			set
			{
				if (forceNext == value) { return; }
				forceNext = value;
				// Setting true also sets SkipOnBack and ContinueImmediately, so the view model
				// advances as soon as Start completes and Back passes over this step. Setting
				// false leaves both flags as they are.
				if (forceNext)
				{
					SkipOnBack = true;
					ContinueImmediately = true;
				}
				NotifyPropertyChanged(() => ForceNext);
			}
		}
		
		private object forceNextObject = null;
		public object ForceNextObject
		{
			get { return forceNextObject; }
			set
			{
				forceNextObject = value;
				NotifyPropertyChanged(() => ForceNextObject);
			}
		}
		
		private bool continueImmediately = false;
		public bool ContinueImmediately
		{
			get { return continueImmediately; }
			set
			{
				if (continueImmediately == value) { return; }
				continueImmediately = value;
				
				NotifyPropertyChanged(() => ContinueImmediately);
			}
		}
		
		/// <summary>
		/// Runs on the background thread with the wizard's token. Throwing
		/// OperationCanceledException reports the run as canceled, and any other exception makes
		/// the view model open an error step.
		/// </summary>
		public abstract void Start(CancellationToken cancellationToken);

		public WizardStep(LleapEventHubHandlerService lleapEventHubHandlerService)
		{
			_lleapEventHubHandlerService = lleapEventHubHandlerService;
		}

		public void ClearWizardMessage()
		{
			WizardMessage = null;
		}

		public event Action<WizardStep> BackEvent;
		public void Back()
		{
			if (BackEvent != null)
			{
				BackEvent(this);
			}
		}

		public event Action<WizardStep> NextEvent;
		public void Next()
		{
			// The step is marked ready before NextEvent is raised, so handlers already see it as
			// ready.
			IsReadyForNext = true;
			if (NextEvent != null)
			{
				NextEvent(this);
			}
		}

		public event Action<WizardStep> RetryEvent;
		public void Retry()
		{
			if (RetryEvent != null)
			{
				RetryEvent(this);
			}
		}

		// Listeners can listen to this event and then be notified when the GUI-logic 
		// inside this WizardStep have changed something about this step that now allows
		// you to hit next.
		public event Action<WizardStep> IsReadyForNextChanged;

		/// <summary>
		/// Called by the view model when the step is left, with method telling whether by Next,
		/// Back or Close; the base does nothing.
		/// </summary>
		public virtual void Stop(StopMethod method)
		{
		}
		
		/// <summary>
		/// Asked of the step that Back would land on; returning false keeps the wizard on the
		/// current step.
		/// </summary>
		public virtual bool AllowEnteringBackStep()
		{
			return true;
		}
	}
}
