// Stand-in for MahApps.Metro (not served by any registry here): maps its XAML namespace URI to the
// stand-in controls, so that xmlns="http://metro.mahapps.com/winfx/xaml/controls" finds them.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
