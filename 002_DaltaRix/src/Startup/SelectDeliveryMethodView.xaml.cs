using System.Windows.Controls;

namespace DaltaRix.Startup
{
	/// <summary>
	/// Interaction logic for SelectDeliveryMethodView.xaml
	/// </summary>
	public partial class SelectDeliveryMethodView : UserControl
	{
		public SelectDeliveryMethodView()
		{
			InitializeComponent();
		}
	}
}
