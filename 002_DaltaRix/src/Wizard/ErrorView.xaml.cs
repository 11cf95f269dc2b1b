using System.Windows.Controls;

namespace DaltaRix.Wizard
{
	/// <summary>
	/// Interaction logic for ErrorView.xaml
	/// </summary>
	public partial class ErrorView : UserControl
	{
		public ErrorView()
		{
			InitializeComponent();
		}
	}
}
