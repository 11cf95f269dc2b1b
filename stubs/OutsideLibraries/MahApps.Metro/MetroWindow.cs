// Stand-in for MahApps.Metro's MetroWindow (not served by any registry here): a plain WPF window,
// without the Metro styling.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
