using System.Windows.Controls;

namespace DaltaRix.Startup
{
	/// <summary>
	/// Interaction logic for SelectVirtualSimulatorView.xaml
	/// </summary>
	public partial class SelectVirtualSimulatorView : UserControl
	{
		public SelectVirtualSimulatorView()
		{
			InitializeComponent();
		}
	}
}
