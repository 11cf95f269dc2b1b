using System.Windows;

namespace SimLink
{
    public partial class App : Application
    {
    }
}
