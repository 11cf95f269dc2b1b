// Stand-in for the maker's Common.View library (not served by any registry): its "please wait" window,
// shown while the program is busy.
using System.Windows;
using System.Windows.Controls;

namespace Common.View
{
    public class PleaseWaitDialog : Window
    {
        public PleaseWaitDialog()
        {
            Title = "Please wait";
            Content = new TextBlock { Text = "Working, please wait...", Margin = new Thickness(24) };
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
