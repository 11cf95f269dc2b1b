using System;
using System.Threading;
using System.Windows.Input;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using Lleap.Ui.Base.Tools;
using DaltaRix.Wizard;

namespace DaltaRix.Startup
{
	/// <summary>
	/// Wizard step where the birthing simulator's delivery method is chosen; a choice moves on at once.
	/// </summary>
	public class SelectDeliveryMethodViewModel : WizardStep
	{
		private Communication.DeliveryMethodEnum deliveryMethod;

		public SelectDeliveryMethodViewModel(LleapEventHubHandlerService lleapEventHubHandlerService) : base(lleapEventHubHandlerService)
		{
		}

		public Communication.DeliveryMethodEnum DeliveryMethod
		{
			get { return deliveryMethod; }
		}

		/// <summary>
		/// The parameter is the chosen method, as the enum value or its name.
		/// </summary>
		public ICommand SelectCommand
		{
			get
			{
				return new RelayCommand(o =>
				{
					deliveryMethod = (Communication.DeliveryMethodEnum)Enum.Parse(typeof(Communication.DeliveryMethodEnum), o.ToString());
					NotifyPropertyChanged(() => DeliveryMethod);
					Next();
				});
			}
		}

		public override void Start(CancellationToken cancellationToken)
		{
		}
	}
}
