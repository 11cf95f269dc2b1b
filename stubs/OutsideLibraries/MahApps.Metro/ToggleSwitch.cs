// Stand-in for MahApps.Metro's ToggleSwitch (not served by any registry here): an on/off switch drawn as
// a check box. IsOn follows the box, the content shows OnContent or OffContent, and Toggled is raised
// whenever IsOn changes, from a click or from code.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class ToggleSwitch : CheckBox
    {
        public static readonly RoutedEvent ToggledEvent = EventManager.RegisterRoutedEvent(
            "Toggled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));

        private bool isOn;

        public event RoutedEventHandler Toggled
        {
            add { AddHandler(ToggledEvent, value); }
            remove { RemoveHandler(ToggledEvent, value); }
        }

        public object OnContent { get; set; }

        public object OffContent { get; set; }

        public bool IsOn
        {
            get { return isOn; }
            set
            {
                if (isOn == value)
                {
                    return;
                }
                isOn = value;
                IsChecked = value;
                Content = value ? OnContent : OffContent;
                RaiseEvent(new RoutedEventArgs(ToggledEvent, this));
            }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            IsOn = true;
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            IsOn = false;
        }
    }
}
