// Stand-in for the maker's Lleap.Ui.Base library: its styled password box (a plain WPF PasswordBox inside).
using System.Windows.Controls;

namespace Lleap.Ui.Base.Resources.Life.WPFComponents
{
    public class LifePasswordBox : UserControl
    {
        private readonly PasswordBox _passwordBox = new PasswordBox();

        public LifePasswordBox()
        {
            Content = _passwordBox;
        }

        public string Password => _passwordBox.Password;
    }
}
