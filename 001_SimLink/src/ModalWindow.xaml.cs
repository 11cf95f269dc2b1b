/*
 * A Metro-styled window built from its XAML markup, which closes itself when its button is
 * clicked.
 */
using System.Windows;
using MahApps.Metro.Controls;

namespace SimLink
{
    /// <summary>
    /// Interaction logic for ModalWindow.xaml
    /// </summary>
    public partial class ModalWindow :  MetroWindow
    {

        public ModalWindow( )
        {
            // Must run first, as it creates the controls declared in the XAML.
            InitializeComponent( );
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close( );
        }

    }
}
