/*
 * A password prompt for device setup. The submit command copies the password box text into
 * Password and then closes the window; the close command closes without setting it. The submit
 * button starts disabled and is enabled again on each key release if the box holds any text.
 */
using System.Windows;
using System.Windows.Input;
using DaltaRix.Resources;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using Lleap.Ui.Base.Bases.Windows;
using Lleap.Ui.Base.Resources.Life.WPFComponents;
using Lleap.Ui.Base.Tools;

namespace DaltaRix.Startup.DeviceSetup;

public partial class PasswordWindow : LleapBaseWindow
{
    public static string DisplayTitle => Texts.DeviceSetup_PasswordWindowTitle;

    /// <summary>
    /// Stays null unless the submit command runs.
    /// </summary>
    public string Password { get; set; }

    public ICommand CloseCommand => new RelayCommand(delegate
    {
        Close();
    });

    public ICommand SubmitCommand => new RelayCommand(delegate
    {
        Password = PasswordBox1.Password;
        Close();
    });

    public PasswordWindow(Window owner, LleapEventHubHandlerService lleapEventHubHandlerService)
        : base(lleapEventHubHandlerService)
    {
        InitializeComponent();
        MainContent.DataContext = this;
        base.Owner = owner;
        // Stays disabled until a key-up finds text in the box.
        SubmitButton.IsEnabled = false;
    }

    private void PasswordBox1_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            SubmitCommand.Execute(null);
        }
    }

    private void PasswordBox1_KeyUp(object sender, KeyEventArgs e)
    {
        SubmitButton.IsEnabled = !string.IsNullOrEmpty(PasswordBox1.Password);
    }
}
