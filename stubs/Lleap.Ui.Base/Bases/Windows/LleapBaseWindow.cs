// Stand-in for the maker's Lleap.Ui.Base library: the base window of its WPF windows.
using System.Windows;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;

namespace Lleap.Ui.Base.Bases.Windows
{
    public class LleapBaseWindow : Window
    {
        /// <summary>
        /// The XAML compiler needs it: the windows' XAML names its root element.
        /// </summary>
        public LleapBaseWindow()
        {
        }

        public LleapBaseWindow(LleapEventHubHandlerService lleapEventHubHandlerService)
        {
            LleapEventHubHandlerService = lleapEventHubHandlerService;
        }

        public LleapEventHubHandlerService LleapEventHubHandlerService { get; }

        /// <summary>
        /// Click handler that the windows' XAML wires to their buttons; the host program's click hook is not here.
        /// </summary>
        protected void LocalClickEventHandler(object sender, RoutedEventArgs e)
        {
        }
    }
}
