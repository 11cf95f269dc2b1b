using System;
using System.Threading;
using DaltaRix.Resources;

namespace DaltaRix.Wizard
{
	/// <summary>
	/// Step shown when getting or running a step failed: the message with the exception in its
	/// details. The view model makes it final, so Next closes the wizard.
	/// </summary>
	public class ErrorViewModel : WizardStep
	{
		/// <summary>
		/// details is a format text that takes the exception type, message and stack trace.
		/// </summary>
		public ErrorViewModel(Exception ex, string message, string details) : base(null)
		{
			Title = Texts.ErrorText;
			WizardMessage = new WizardMessage(message, string.Format(details, ex.GetType().FullName, ex.Message, ex.StackTrace));
		}

		public override void Start(CancellationToken cancellationToken)
		{
			IsReadyForNext = true;
		}
	}
}
