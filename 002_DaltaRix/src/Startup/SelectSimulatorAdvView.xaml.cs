using System.Windows.Controls;

namespace DaltaRix.Startup
{
	/// <summary>
	/// Interaction logic for SelectSimulatorAdvView.xaml
	/// </summary>
	public partial class SelectSimulatorAdvView : UserControl
	{
		public SelectSimulatorAdvView()
		{
			InitializeComponent();
		}
	}
}
