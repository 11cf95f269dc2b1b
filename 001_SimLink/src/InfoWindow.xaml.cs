using System.Reflection;
using System.Windows;
using MahApps.Metro.Controls;

namespace SimLink
{
    /// <summary>
    /// Shows the program's name and the version of its assembly.
    /// </summary>
    public partial class InfoWindow : MetroWindow
    {
        public InfoWindow()
        {
            InitializeComponent();
            VersionTB.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
