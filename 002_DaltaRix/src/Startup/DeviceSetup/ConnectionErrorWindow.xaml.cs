/*
 * Backs a draggable dialog that reports a connection problem and offers three choices: try again,
 * ignore and close. Each choice is a command that runs a callback supplied by the caller.
 * MainContent is bound to the window itself, so StatusText, IsConnecting and CanTryAgain reach the
 * view through PropertyChanged. Ignore and close run their callback and then close the window,
 * while try again leaves it open. An exception from any callback is caught and shown in StatusText
 * instead.
 */
using DaltaRix.Tools;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using DaltaRix.Properties;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Lleap.Ui.Base.Bases.Windows;

namespace DaltaRix.Startup.DeviceSetup
{
    public partial class ConnectionErrorWindow : LleapBaseWindow,INotifyPropertyChanged
    {
        private string _statusText = "";
        
        private bool _isConnecting = false;

        public ConnectionErrorWindow(Window owner, Action tryAgainCallback, Action ignoreCallback, Action closeCallback, LleapEventHubHandlerService lleapEventHubHandlerService)
            : base(lleapEventHubHandlerService)
        {
            // The owner and the callbacks are set before InitializeComponent. MainContent only
            // exists after InitializeComponent, which is why the DataContext assignment comes
            // after it.
            this.Owner = owner;
            TryAgainCallback = tryAgainCallback;
            IgnoreCallback = ignoreCallback;
            CloseCallback = closeCallback;
            this.InitializeComponent();
            MainContent.DataContext = this;
            Name = "lol";
        }

        #region interface INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #region interface INotifyPropertyChanged helpers
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            // Copying the event to a local means a handler removed between the null check and the
            // call cannot cause a null dereference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public static string GetPropertyName<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            // A lambda whose body is not a member access fails this cast with
            // InvalidCastException. A member access to a field passes the cast and is then
            // rejected by the check below.
            var expression = (System.Linq.Expressions.MemberExpression)property.Body;

            var propertyInfo = expression.Member as System.Reflection.PropertyInfo;
            if (propertyInfo == null)
            {
                throw new ArgumentException("The lambda expression 'property' should point to a valid Property");
            }

            return propertyInfo.Name;
        }

        protected virtual void NotifyPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            // The name comes from PropertyChangedBase's helper, so () => StatusText raises the
            // event for "StatusText".
            var propertyName = Lleap.Ui.Base.Bases.PropertyChangedBase.GetPropertyName(property);
            NotifyPropertyChanged(propertyName);
        }
        #endregion

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press starts DragMove, which lets the window be moved by dragging
            // wherever this event is raised.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }
        
        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                _statusText = value;
                NotifyPropertyChanged(() => StatusText);
            }
        }

        public bool IsConnecting
        {
            get
            {
                return _isConnecting;
            }
            set
            {
                _isConnecting = value;
                NotifyPropertyChanged(() => IsConnecting);
                // CanTryAgain is computed from IsConnecting and has no setter of its own, so its
                // change must be announced here or a bound try-again control would not re-read it.
                NotifyPropertyChanged(() => CanTryAgain);
            }
        }

        public bool CanTryAgain => !IsConnecting;

        public Action IgnoreCallback { get; set; }

        public Action TryAgainCallback { get; set; }

        public Action CloseCallback { get; set; }

        /// <summary>
        /// Each get builds a new command. A callback exception is shown as the status text, and
        /// then Close is skipped so the window stays open to show it.
        /// </summary>
        public ICommand IgnoreCommand
        {
            get
            {
                return new Lleap.Ui.Base.Tools.RelayCommand(o =>
                {
                    try
                    {
                        IgnoreCallback?.Invoke();
                        Close();
                    }
                    catch (Exception ex)
                    {
                        StatusText = ex.Message;
                    }
                });
            }
        }

        /// <summary>
        /// Works like IgnoreCommand: it builds a new command on each get, runs the callback and
        /// then Close. A failing callback leaves the window open with its message in StatusText.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new Lleap.Ui.Base.Tools.RelayCommand(o =>
                {
                    try
                    {
                        CloseCallback?.Invoke();
                        Close();
                    }
                    catch (Exception ex)
                    {
                        StatusText = ex.Message;
                    }
                });
            }
        }
        /// <summary>
        /// Unlike the other two commands, this one never closes the window and does not set
        /// IsConnecting itself. The callback decides what happens next, and an exception from it
        /// shows up in StatusText.
        /// </summary>
        public ICommand TryAgainCommand
        {
            get
            {
                return new Lleap.Ui.Base.Tools.RelayCommand(o =>
                {
                    try
                    {

                        TryAgainCallback?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        StatusText = ex.Message;
                    }
                });
            }
        }
    }
}
