using System.Windows.Controls;

namespace DaltaRix.Startup
{
	/// <summary>
	/// Interaction logic for SelectSimulatorView.xaml
	/// </summary>
	public partial class SelectSimulatorView : UserControl
	{
		public SelectSimulatorView()
		{
			InitializeComponent();
		}
	}
}
