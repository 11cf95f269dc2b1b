// Stand-in for the maker's Lleap.Ui.Base library: the base user control of its device cards.
using System.Windows;
using System.Windows.Controls;

namespace Lleap.Ui.Base.Bases.UserControls
{
    public class LleapBaseSpecialIotUserControl : UserControl
    {
        /// <summary>
        /// Click handler that the controls' XAML wires; the host program's click hook is not here.
        /// </summary>
        protected void LocalClickEventHandler(object sender, RoutedEventArgs e)
        {
        }
    }
}
