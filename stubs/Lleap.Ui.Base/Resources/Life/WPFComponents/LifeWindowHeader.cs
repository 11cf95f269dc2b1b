// Stand-in for the maker's Lleap.Ui.Base library: the header strip shown at the top of its windows.
using System.Windows.Controls;

namespace Lleap.Ui.Base.Resources.Life.WPFComponents
{
    public class LifeWindowHeader : UserControl
    {
    }
}
