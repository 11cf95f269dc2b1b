using DaltaRix.SimulatorDiscovery;
using System.Windows;
using System.Windows.Controls;

namespace DaltaRix.Startup
{
	/// <summary>
	/// Interaction logic for StartSimulatorView.xaml
	/// </summary>
	public partial class StartSimulatorView : UserControl
	{
		/// <summary>
		/// Empty view class. The visible content is defined in the XAML file.
		/// </summary>
		public StartSimulatorView()
		{
			InitializeComponent();
		}
	}
}
