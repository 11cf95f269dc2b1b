/*
 * Runs a single-instance WPF window that streams one chosen monitor to a BRADATO server through
 * ffmpeg, and starts or stops BRADATO recordings when simulator software reports events. Events
 * come two ways: a LaerdalSimulatorAPI manikin connection whose parameter ValueChanged handlers
 * drive recording, and WM_COPYDATA messages read by WndProc. Settings live under HKCU registry
 * keys, and each toggle or dialog writes its value back. The UI thread, a timer thread and two
 * background threads share connectedToLaerdal, manikin, currentlyStreaming and simLinkMode, and
 * background code reaches controls only through Dispatcher.Invoke.
 */
using BRADATO;
using LaerdalSimulatorAPI;
using LaerdalSimulatorAPI.SessionLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Navigation;
using MahApps.Metro.Controls;
using Common.View;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Xml;
using Microsoft.Win32;
using Screen = System.Windows.Forms.Screen;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using DialogResult = System.Windows.Forms.DialogResult;

namespace SimLink
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Static so the named mutex object lives as long as the process; while it exists, the name
        /// stays taken and IsRunning in a second process sees it.
        /// </summary>
        private static Mutex _mutex = null;

        /// <summary>
        /// Provides cancellation to the running stream.
        /// </summary>
        CancellationTokenSource cancelSource = new CancellationTokenSource();

        /// <summary>
        /// Builds the ffmpeg capture and reads the saved server address and packet size;
        /// StartStreaming and the packet-size and address handlers all go through this one
        /// instance.
        /// </summary>
        ScreenCaptureService screenCaptureService;
        /// <summary>
        /// Receives recordings and log events; its ETCIPAddress is set from the address text box in
        /// the constructor and again in GOBtn_Click.
        /// </summary>
        BRADATOService bradatoService;
        /// <summary>
        /// SimulatorCheckThread only tries to connect while this is null.
        /// </summary>
        LLEAPLogin lleapLogin;
        /// <summary>
        /// Display text for the status line: empty before any connect, "local computer" for a
        /// loopback connect, otherwise the connected address; DisconnectFromLLEAP and
        /// Hyperlink_RequestNavigate overwrite it directly.
        /// </summary>
        private string laerdalSimulatorIP = "";

        /// <summary>
        /// Created once in ConnectToLLEAP and then used as the lock object for connect, disconnect
        /// and connection checks; LaerdalConnectivityThread sets it back to null when the
        /// connection is lost, so the next connect creates a fresh one.
        /// </summary>
        IManikin manikin;
        DispatcherTimer simulatorCheckTimer;
        /// <summary>
        /// Pump timer made by ConnectToLLEAP; with no SynchronizingObject, its Elapsed handler runs
        /// on a thread-pool thread every 100 ms.
        /// </summary>
        System.Timers.Timer timer;
        private IParameterAppValue<int> pulseOximeter;
        private IParameterModelDouble heartRate;
        private IParameterAppValue<string> log;
        private IParameterAppValue<bool> videoRecordingStarted;
        /// <summary>
        /// Last value read from scenarioStartedEvent; CheckForStartRecording needs it together with
        /// the pause state, because a pause change alone does not carry the scenario state.
        /// </summary>
        private bool scenarioStarted = false;
        /// <summary>
        /// These parameter handles stay null until the first successful ConnectToLLEAP, so every
        /// handler that reads them can run only after a connect.
        /// </summary>
        private IParameterAppEventBool scenarioStartedEvent;
        private IParameterAppEventBool simulationStartedEvent;
        private IParameterAppValue<int> videoRecordingEvent;
        private IParameterAppEventBool pauseEvent;

        /// <summary>
        /// WndProc maps the name text of a start message onto some of these values to decide
        /// between streaming, ignoring and treating the sender as a running simulator.
        /// </summary>
        public enum SupportedSoftware
        {
            None,
            SimMan,
            SimBaby,
            Noelle,
            NoelleMonitor,
            HALUI,
            BRADATOScreenCapture,
            HalVitalSigns,
            NewbornHAL,
            Procedicus,
            SimMan3G_PatientMonitor,
            Susie,
            PediatricHal,
            OneYearOldHal,
            PremieHal,
            SimMan3G,
            GaumardLowFidelity,
            METI,
            LLEAP,
            MedsManager,
        }

        /// <summary>
        /// The three strings below make up the status line; the connect text goes into a hyperlink
        /// that opens the simulator picker.
        /// </summary>
        private const string noSimulatorSoftwareRunning = "No simulation software is running on local computer";
        private const string connectToRemoteLLEAP = "Connect to Laerdal simulator?";
        private const string disconnectFromLLEAP = "Disconnect from Laerdal simulator?";

        /// <summary>
        /// Automatic lets simulator events start and stop recordings; Manual shows RecordBtn and
        /// leaves recording to the user.
        /// </summary>
        public enum SimLinkMode
        {
            Automatic,
            Manual,
        }
        /// <summary>
        /// Starts as Automatic; the constructor's AutomaticControl read checks a radio button, and
        /// its Checked handler replaces this value before Loaded uses it.
        /// </summary>
        SimLinkMode simLinkMode = SimLinkMode.Automatic;

        /// <summary>
        /// Which source currently drives recording: WndProc acts on most messages only while this
        /// is Gaumard, and LaerdalConnectivityThread sets LLEAP once it sees clients.
        /// </summary>
        public enum ConnectedSimulatorSoftware
        {
            None,
            Gaumard,
            LLEAP,
            CAE,
            Simulaids,
        }
        /// <summary>
        /// Reset to None when the manikin connection drops or a Gaumard stop message arrives; a
        /// WM_COPYDATA start is taken only while it is None.
        /// </summary>
        ConnectedSimulatorSoftware connectedSimulatorSoftware = ConnectedSimulatorSoftware.None;

        /// <summary>
        /// Created with default settings, so it is a foreground thread that would keep the process
        /// alive; MetroWindow_Closing aborts it.
        /// </summary>
        private Thread simulatorCheckThread;

        /// <summary>
        /// Primary screen unless there are several screens and the saved SelectedMonitor device
        /// name matches one of them.
        /// </summary>
        private Screen streamingScreen = Screen.PrimaryScreen;
        /// <summary>
        /// Kept as text and turned into ScreenCaptureService.Acceleration only when StartStreaming
        /// runs, so a change takes effect on the next start.
        /// </summary>
        private string selectedAcceleration = "QSV";

        /// <summary>
        /// Set true before StartStreaming by every automatic caller, so a second trigger (startup
        /// toggle, patient monitors, WM_COPYDATA) does not start another run; StopStreaming clears
        /// it.
        /// </summary>
        private bool currentlyStreaming = false;
        /// <summary>
        /// Recomputed on every connectivity round; while true, every manikin event handler returns
        /// at once and no recording is started or stopped from manikin events.
        /// </summary>
        bool runningOnlyLaerdalPatientMonitors = false;

        /// <summary>
        /// Null means follow the operating system's UI culture; the registry stores that case as an
        /// empty string.
        /// </summary>
        private string selectedLanguage = null;

        /// <summary>
        /// Read by GenerateSessionTitle, together with laerdalPlatformUsed, to name each recording.
        /// </summary>
        private IParameterAppValue<string> currentSessionDescriptor;
        private IParameterAppEventBool laerdalAutomaticMode;

        /// <summary>
        /// Gates both background loops: SimulatorCheckThread tries to connect only while false, and
        /// LaerdalConnectivityThread keeps running only while true.
        /// </summary>
        public bool connectedToLaerdal = false;
        /// <summary>
        /// A new thread is started on every successful connect; the previous one has already left
        /// its loop because the flag went false.
        /// </summary>
        Thread laerdalConnectivityThread;
        IParameterAppValue<string> laerdalPlatformUsed;

        /// <summary>
        /// Startup order matters. The single-instance check comes first, then leftover ffmpeg is
        /// killed, then settings are loaded from HKCU\SOFTWARE\GartaRel. Each missing value is
        /// written back with its default: FPS 30, Resolution 1080, AutomaticControl 1, acceleration
        /// QSV, StreamOnStartup 0, UDPTCP 0 (UDP).
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // A second instance must exit here, before KillFFMPEGProcesses runs, or it would kill
            // the ffmpeg of the instance already streaming.
            if (IsRunning())
            {
                System.Windows.MessageBox.Show("SimLink is already running!", "Already Running", MessageBoxButton.OK, MessageBoxImage.Hand);
                // Exits the process at once with code 1; no later step of the constructor runs and
                // the window never shows.
                Environment.Exit(1);
            }

            // Kill any running instances of ffmpeg before startup
            KillFFMPEGProcesses();

            screenCaptureService = new ScreenCaptureService();

            // Fills both text boxes from the saved settings first, because the BRADATO address
            // below and later StartStreaming read them back from the controls.
            BRADATOServerAddressTB.Text = screenCaptureService.InitializeAddress();
            BRADATOPacketSizeTB.Text = screenCaptureService.InitializePacketSize();
            bradatoService = new BRADATOService();
            string bradatoIPAddress = screenCaptureService.GetURL(BRADATOServerAddressTB.Text);
            // GetURL gives null for text it cannot turn into a host, and an empty address is
            // stored instead.
            bradatoService.ETCIPAddress = bradatoIPAddress ?? "";

            try
            {
                // Starts polling for a simulator connection right away, before the window is
                // loaded; the thread waits one second before its first try.
                simulatorCheckThread = new Thread(SimulatorCheckThread);
                simulatorCheckThread.Start();
            }
            catch { }

            // Starting status: no simulator found, plus a link that runs Hyperlink_RequestNavigate
            // to pick a remote simulator.
            SimulationSoftwareTextBlock.Inlines.Clear();
            SimulationSoftwareTextBlock.Inlines.Add(noSimulatorSoftwareRunning + ". ");
            Hyperlink hyperlink = new Hyperlink()
            {
                NavigateUri = new Uri("https://www.gartarel.com")
            };
            hyperlink.Inlines.Add(connectToRemoteLLEAP);
            hyperlink.RequestNavigate += Hyperlink_RequestNavigate;
            SimulationSoftwareTextBlock.Inlines.Add(hyperlink);

            // With one screen there is nothing to choose, so the button is hidden and
            // SelectedMonitor is neither read nor written.
            if (Screen.AllScreens.Length == 1)
            {
                SetMonitorBtn.Visibility = Visibility.Hidden;
            }
            else
            {
                try
                {
                    // Each setting below uses the same steps: open read-only, create the key if
                    // absent, and if the value is missing close and reopen the key writable,
                    // because SetValue on a read-only key throws.
                    RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                    if (gartaRelKey == null)
                    {
                        gartaRelKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
                    }
                    string selectedMonitor = gartaRelKey.GetValue("SelectedMonitor") as string;
                    if (selectedMonitor == null)
                    {
                        gartaRelKey.Close();
                        gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                        gartaRelKey.SetValue("SelectedMonitor", Screen.PrimaryScreen.DeviceName);
                    }
                    else
                    {
                        // Matches by device name; if the saved monitor is no longer attached, no
                        // screen matches and streaming stays on the primary screen.
                        foreach (Screen screen in Screen.AllScreens)
                        {
                            if (screen.DeviceName == selectedMonitor)
                            {
                                streamingScreen = screen;
                            }
                        }
                    }
                    gartaRelKey.Close();
                }
                catch (System.Exception)
                {

                }
            }

            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                if (gartaRelKey == null)
                {
                    gartaRelKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
                }
                // An empty string means follow the operating system; only a non-empty name is
                // copied into the field, so the field stays null otherwise.
                string selectedLanguage = gartaRelKey.GetValue("SelectedLanguage") as string;
                if (selectedLanguage == null)
                {
                    gartaRelKey.Close();
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("SelectedLanguage", "");
                }
                else if (selectedLanguage != "")
                {
                    this.selectedLanguage = selectedLanguage;
                }
                gartaRelKey.Close();
            }
            catch (System.Exception e)
            {

            }

            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                if (gartaRelKey == null)
                {
                    gartaRelKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
                }
                // A DWORD value reads back as int; a value of any other type reads as null here
                // and is overwritten with the default.
                int? fps = gartaRelKey.GetValue("FPS") as int?;
                if (fps == null)
                {
                    gartaRelKey.Close();
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("FPS", 30);
                    FPSTS.IsOn = true;
                }
                else if (fps.Value == 30)
                {
                    FPSTS.IsOn = true;
                }
                else
                {
                    FPSTS.IsOn = false;
                }
                gartaRelKey.Close();
            }
            catch (System.Exception e)
            {

            }
            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                if (gartaRelKey == null)
                {
                    gartaRelKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
                }
                // Same rule as FPS: 1080 turns the switch on, anything else (720 from
                // ResolutionTS_Toggled) turns it off.
                int? resolution = gartaRelKey.GetValue("Resolution") as int?;
                if (resolution == null)
                {
                    gartaRelKey.Close();
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("Resolution", 1080);
                    ResolutionTS.IsOn = true;
                }
                else if (resolution.Value == 1080)
                {
                    ResolutionTS.IsOn = true;
                }
                else
                {
                    ResolutionTS.IsOn = false;
                }
                gartaRelKey.Close();
            }
            catch (System.Exception e)
            {

            }

            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                if (gartaRelKey == null)
                {
                    gartaRelKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
                }
                int? automaticControl = gartaRelKey.GetValue("AutomaticControl") as int?;
                // When the value is missing, the radio buttons keep their XAML state;
                // MetroWindow_Loaded later checks one of them from simLinkMode.
                if (automaticControl == null)
                {
                    gartaRelKey.Close();
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("AutomaticControl", 1);
                }
                else if (automaticControl.Value != 0)
                {
                    AutomaticControlRB.IsChecked = true;
                    ManualControlRB.IsChecked = false;
                }
                else
                {
                    AutomaticControlRB.IsChecked = false;
                    ManualControlRB.IsChecked = true;
                }
                gartaRelKey.Close();
            }
            catch (System.Exception e)
            {

            }

            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                if (gartaRelKey == null)
                {
                    gartaRelKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
                }
                // An empty stored name keeps the field's starting value, and the combo box is then
                // set to match the field in both cases.
                string selectedAcceleration = gartaRelKey.GetValue("SelectedAcceleration") as string;
                if (selectedAcceleration == null)
                {
                    gartaRelKey.Close();
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("SelectedAcceleration", "QSV");
                    this.selectedAcceleration = "QSV";
                }
                else if (selectedAcceleration != "")
                {
                    this.selectedAcceleration = selectedAcceleration;
                }
                // Setting SelectedValue raises SelectionChanged, which stores the value again;
                // currentlyStreaming is still false here, so no restart follows.
                selectedAccelerationCB.SelectedValue = this.selectedAcceleration;
                gartaRelKey.Close();
            }
            catch (System.Exception e)
            {

            }

            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                if (gartaRelKey == null)
                {
                    gartaRelKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
                }
                // When the value is missing, 0 is written and the switch keeps its XAML state.
                int? streamOnStartup = gartaRelKey.GetValue("StreamOnStartup") as int?;
                if (streamOnStartup == null)
                {
                    gartaRelKey.Close();
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("StreamOnStartup", 0);
                }
                else
                {
                    StreamOnStartupTS.IsOn = streamOnStartup.Value != 0;
                }
                gartaRelKey.Close();
            }
            catch (System.Exception e)
            {

            }

            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                if (gartaRelKey == null)
                {
                    gartaRelKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
                }
                // 0 means UDP and any nonzero value TCP; UDPTCP_Toggled ignores this change
                // because the window is not yet visible.
                int? udpTCP = gartaRelKey.GetValue("UDPTCP") as int?;
                if (udpTCP == null)
                {
                    gartaRelKey.Close();
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("UDPTCP", 0);
                }
                else
                {
                    UDPTCP.IsOn = udpTCP.Value != 0;
                }
                gartaRelKey.Close();
            }
            catch (System.Exception e)
            {

            }

            // Packet size applies only to UDP, so both controls are disabled while TCP is chosen.
            BRADATOPacketSizeTB.IsEnabled = !UDPTCP.IsOn;
            SetPacketSizeButton.IsEnabled = !UDPTCP.IsOn;

            // The constructor cannot await; StartStreaming runs on the UI thread until its first
            // await, and the guard keeps a start that already happened from running twice.
            if (StreamOnStartupTS.IsOn && !currentlyStreaming)
            {
                currentlyStreaming = true;
                StartStreaming();
            }
        }

        /// <summary>
        /// Matches any run of non-digit characters, so text is allowed only when it has no
        /// non-digit at all: "7" passes, "12a" fails.
        /// </summary>
        private static readonly Regex _regex = new Regex("[^0-9]+");
        private static bool IsTextAllowed(string text)
        {
            return !_regex.IsMatch(text);
        }

        /// <summary>
        /// Force-kills every ffmpeg.exe on the machine along with its child processes, not only the
        /// ones this app started. The call waits for taskkill to finish, so that it cannot end an ffmpeg
        /// started after it.
        /// </summary>
        private void KillFFMPEGProcesses()
        {
            try
            {
                // Runs taskkill through cmd.exe with a hidden window; any failure to start it is
                // ignored.
                Process proc = new Process();
                ProcessStartInfo procStartInfo = new ProcessStartInfo();
                procStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                procStartInfo.FileName = "cmd.exe";
                procStartInfo.Arguments = "/C taskkill /f /im ffmpeg.exe /t";
                proc.StartInfo = procStartInfo;
                proc.Start();
                proc.WaitForExit();
            }
            catch { }
        }
        /// <summary>
        /// Returns true when another process already holds the named mutex. The Global\ prefix
        /// makes the name visible across logon sessions, and the rules grant Everyone Synchronize
        /// and Modify but deny ChangePermissions. Only the created-new flag is checked; the mutex
        /// is never waited on.
        /// </summary>
        private bool IsRunning()
        {
            bool isExisting = false;
            bool doesNotExist;
            var mutexsecurity = new MutexSecurity();
            var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            var rule = new MutexAccessRule(sid, MutexRights.Synchronize | MutexRights.Modify, AccessControlType.Allow);
            mutexsecurity.AddAccessRule(rule);
            rule = new MutexAccessRule(sid, MutexRights.ChangePermissions, AccessControlType.Deny);
            mutexsecurity.AddAccessRule(rule);
            // The out flag is true when this call created the mutex, so false means another
            // instance made it first.
            _mutex = new Mutex(false, @"Global\GartaRel.SimLink", out doesNotExist, mutexsecurity);
            if (!doesNotExist)
            {
                isExisting = true;
            }
            return isExisting;
        }

        /// <summary>
        /// Retries the saved simulator address every second while not connected; ConnectToLLEAP
        /// swallows its own errors, so the loop never ends until MetroWindow_Closing aborts the
        /// thread.
        /// </summary>
        private void SimulatorCheckThread()
        {
            while (true)
            {
                Thread.Sleep(1000);
                if (!connectedToLaerdal)
                {
                    if (lleapLogin == null)
                    {
                        string savedIPAddress = GetSavedLLEAPIPAddress();

                        ConnectToLLEAP(savedIPAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per successful connect and leaves its loop when connectedToLaerdal goes false.
        /// Each second it either tears the connection state down or rebuilds the status line from
        /// the manikin's client list. Any exception in a round is swallowed and the next round
        /// starts after the sleep.
        /// </summary>
        private void LaerdalConnectivityThread()
        {
            while (connectedToLaerdal)
            {
                Thread.Sleep(1000);
                try
                {
                    if (manikin != null)
                    {
                        // Same lock as ConnectToLLEAP, so a reconnect cannot disconnect the
                        // manikin in the middle of this check.
                        lock (manikin)
                        {
                            if (!manikin.CheckConnection())
                            {
                                // Clearing the flag ends this loop and lets SimulatorCheckThread
                                // reconnect; the null manikin makes the next connect create a new
                                // one.
                                connectedToLaerdal = false;
                                connectedSimulatorSoftware = ConnectedSimulatorSoftware.None;
                                manikin = null;

                                // Controls belong to the UI thread, so the reset status line with
                                // its connect link is built inside Dispatcher.Invoke, which blocks
                                // this thread until done.
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    SimulationSoftwareTextBlock.Inlines.Clear();
                                    SimulationSoftwareTextBlock.Inlines.Add(noSimulatorSoftwareRunning + ". ");
                                    Hyperlink hyperlink = new Hyperlink()
                                    {
                                        NavigateUri = new Uri("https://www.gartarel.com")
                                    };
                                    hyperlink.Inlines.Add(connectToRemoteLLEAP);
                                    hyperlink.RequestNavigate += Hyperlink_RequestNavigate;
                                    SimulationSoftwareTextBlock.Inlines.Add(hyperlink);
                                }));
                            }
                            else
                            {
                                List<string> clientList = new List<string>();

                                // Reset each round so the flag only holds while the current client
                                // list shows patient monitors alone.
                                runningOnlyLaerdalPatientMonitors = false;
                                foreach (string s in manikin.GetClientList())
                                {
                                    // Each entry splits on '✂' with the host name second; an entry
                                    // without that separator throws, and the outer catch skips the
                                    // round. Both names are lowered so the compare ignores case.
                                    string clientname = s.Split('✂')[1].ToLower();
                                    string localCompname = Dns.GetHostByName(Dns.GetHostName()).HostName.ToLower();
                                    // Set for any client entry, so an empty client list leaves the
                                    // previous value.
                                    this.connectedSimulatorSoftware = ConnectedSimulatorSoftware.LLEAP;
                                    // Only clients on this computer are listed; the entry's
                                    // leading executable name picks the label.
                                    if (s.StartsWith("InstructorApplication.exe") && localCompname == clientname)
                                    {
                                        clientList.Add("Laerdal LLEAP");
                                    }
                                    else if (s.StartsWith("PatientMonitorApplication.exe") && localCompname == clientname)
                                    {
                                        clientList.Add("Laerdal Patient Monitors");
                                        // Exactly one client in total, and it is the local patient
                                        // monitor, means no instructor application is present, so
                                        // manikin events are ignored.
                                        if (manikin.GetClientList().Length == 1)
                                        {
                                            runningOnlyLaerdalPatientMonitors = true;
                                        }
                                        // Local patient monitors start streaming once: the flag is
                                        // set before dispatching, so later rounds see it and skip.
                                        // Invoke returns once the async lambda yields, so this
                                        // thread does not wait for the stream.
                                        if (!currentlyStreaming)
                                        {
                                            currentlyStreaming = true;
                                            this.Dispatcher.Invoke(async () =>
                                            {
                                                await StartStreaming();
                                            });
                                        }
                                    }
                                }

                                // Example: with laerdalSimulatorIP "local computer" and one local
                                // instructor client, the text becomes "Connected to Laerdal
                                // simulator at local computer, Laerdal LLEAP is running on local
                                // computer. ".
                                string message = "";
                                if (connectedSimulatorSoftware == ConnectedSimulatorSoftware.LLEAP && laerdalSimulatorIP != "")
                                {
                                    message += "Connected to Laerdal simulator at " + laerdalSimulatorIP + ", ";
                                }
                                // With no local clients the line still shows the connection and
                                // offers a disconnect link; continue skips the client text below
                                // for this round.
                                if (clientList.Count == 0)
                                {
                                    message += noSimulatorSoftwareRunning;
                                    try
                                    {
                                        Dispatcher.Invoke(new Action(() =>
                                        {
                                            SimulationSoftwareTextBlock.Inlines.Clear();
                                            SimulationSoftwareTextBlock.Inlines.Add(message + ". ");
                                            Hyperlink hyperlink = new Hyperlink()
                                            {
                                                NavigateUri = new Uri("https://www.gartarel.com")
                                            };
                                            // "local computer" is the value ConnectToLLEAP stores
                                            // for a loopback connect, so this picks the local
                                            // wording.
                                            if (laerdalSimulatorIP == "local computer")
                                            {
                                                hyperlink.Inlines.Add("Disconnect from local LLEAP?");
                                            }
                                            else
                                            {
                                                hyperlink.Inlines.Add(disconnectFromLLEAP);
                                            }
                                            hyperlink.RequestNavigate += DisconnectFromLLEAP;
                                            SimulationSoftwareTextBlock.Inlines.Add(hyperlink);
                                        }));
                                        continue;
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }

                                // Joins names with " and ", e.g. two clients give "Laerdal LLEAP
                                // and Laerdal Patient Monitors", then the verb follows the count.
                                for (int i = 0; i < clientList.Count; i++)
                                {
                                    message += clientList[i];
                                    if (i < clientList.Count - 1)
                                    {
                                        message += " and ";
                                    }
                                }
                                if (clientList.Count == 1)
                                {
                                    message += " is running on local computer. ";
                                }
                                else
                                {
                                    message += " are running on local computer. ";
                                }
                                try
                                {
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        // Setting Text replaces every inline, so the old link is
                                        // dropped before the new disconnect link is added.
                                        SimulationSoftwareTextBlock.Text = message;
                                        Hyperlink hyperlink = new Hyperlink()
                                        {
                                            NavigateUri = new Uri("https://www.gartarel.com")
                                        };
                                        hyperlink.Inlines.Add(disconnectFromLLEAP);
                                        hyperlink.RequestNavigate += DisconnectFromLLEAP;
                                        SimulationSoftwareTextBlock.Inlines.Add(hyperlink);
                                    }));
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Parses the host as a literal IP address; a host name or bad text throws and the catch
        /// returns without connecting. On success it replaces the pump timer, records and saves the
        /// address, fetches the event parameters, subscribes their handlers and starts
        /// LaerdalConnectivityThread.
        /// </summary>
        private void ConnectToLLEAP(string host = "127.0.0.1")
        {
            try
            {
                IPAddress address = IPAddress.Parse(host);

                if (manikin == null)
                {
                    // Translation's language is set only when the manikin is first created;
                    // ShowLanguageDialog updates it later.
                    manikin = Tools.CreateManikin();

                    Translation.SetLanguage(new CultureInfo(selectedLanguage ?? CultureInfo.InstalledUICulture.Name));
                }

                lock (manikin)
                {
                    // A live connection is dropped before connecting again, so picking a new
                    // simulator replaces the old one.
                    if (manikin.IsConnected)
                    {
                        manikin.Disconnect();
                    }

                    if (address != null && manikin.Connect(address.ToString()))
                    {
                        // Every successful connect replaces the pump timer and subscribes the
                        // handlers again.
                        timer?.Dispose();
                        timer = new System.Timers.Timer();
                        timer.Interval = 100;
                        timer.Elapsed += new ElapsedEventHandler(this.ProcessDataFromServer);
                        timer.AutoReset = true;
                        timer.Start();

                        // Loopback is shown as "local computer" and is not saved, so a chosen
                        // remote address stays in the registry.
                        if (address.ToString() == "127.0.0.1")
                        {
                            laerdalSimulatorIP = "local computer";
                        }
                        else
                        {
                            SaveLLEAPIPAddress(address.ToString());
                            laerdalSimulatorIP = address.ToString();
                        }

                        // A failure from here on falls to the catch and leaves connectedToLaerdal
                        // false, so SimulatorCheckThread tries again.
                        log = manikin.GetParameterAppValue<string>("logArchiveChanges");
                        (log as IValueChanged).ValueChanged += LogChanged;
                        videoRecordingEvent = manikin.GetParameterAppValue<int>("SAPS Video Recording Event");
                        (videoRecordingEvent as IValueChanged).ValueChanged += VideoRecordingEventChanged;
                        simulationStartedEvent = manikin.GetParameterAppEventBool("Started Simulation");
                        (simulationStartedEvent as IValueChanged).ValueChanged += SimulationStartedEvent_ValueChanged;
                        scenarioStartedEvent = manikin.GetParameterAppEventBool("Scenario Started");
                        (scenarioStartedEvent as IValueChanged).ValueChanged += ScenarioStarted_ValueChanged;
                        pauseEvent = manikin.GetParameterAppEventBool("Pause Simulation");
                        (pauseEvent as IValueChanged).ValueChanged += PauseEvent_ValueChanged;
                        currentSessionDescriptor = manikin.GetParameterAppValue<string>("CurrentSessionDescriptor");
                        laerdalPlatformUsed = manikin.GetParameterAppValue<string>("PlatformUsed");
                        laerdalAutomaticMode = manikin.GetParameterAppEventBool("Enable automatic mode");

                        // The flag must be true before the thread starts, because the thread's
                        // loop tests it first and would exit at once otherwise.
                        connectedToLaerdal = true;
                        laerdalConnectivityThread = new Thread(LaerdalConnectivityThread);
                        laerdalConnectivityThread.Start();
                    }
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Needs a completed connect, since both parameter handles come from ConnectToLLEAP.
        /// Example: descriptor "Scenario A", manikin type SimMan3G and platform "SimSW" give
        /// "Scenario A - Virtual SimMan 3G".
        /// </summary>
        private string GenerateSessionTitle()
        {
            string manikinName = GetManikinName();

            if (laerdalPlatformUsed.Value == "SimSW")
            {
                manikinName = "Virtual " + manikinName;
            }

            return currentSessionDescriptor.Value + " - " + manikinName;
        }

        /// <summary>
        /// In Automatic mode a true value starts a titled recording and false stops it; Manual mode
        /// ignores both.
        /// </summary>
        private void SimulationStartedEvent_ValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (runningOnlyLaerdalPatientMonitors)
            {
                return;
            }

            if (simulationStartedEvent.Value)
            {
                if (simLinkMode == SimLinkMode.Automatic)
                {
                    bradatoService.StartRecording(GenerateSessionTitle());
                }
            }
            else
            {
                if (simLinkMode == SimLinkMode.Automatic)
                {
                    bradatoService.StopRecording();
                }
            }
        }

        /// <summary>
        /// A pause change only re-runs the start check: unpausing during a started scenario starts
        /// recording, and pausing stops nothing here.
        /// </summary>
        private void PauseEvent_ValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (runningOnlyLaerdalPatientMonitors)
            {
                return;
            }

            CheckForStartRecording();
        }

        /// <summary>
        /// Starts recording only when a scenario has started, the simulation is not paused and the
        /// mode is Automatic. Without a Laerdal connection the title is empty, because
        /// GenerateSessionTitle needs the connected parameters.
        /// </summary>
        private void CheckForStartRecording()
        {
            if (scenarioStarted && pauseEvent.Value == false && simLinkMode == SimLinkMode.Automatic)
            {
                if (connectedToLaerdal)
                {
                    bradatoService.StartRecording(GenerateSessionTitle());
                }
                else
                {
                    bradatoService.StartRecording("");
                }
            }
        }

        private void ScenarioStarted_ValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (runningOnlyLaerdalPatientMonitors)
            {
                return;
            }

            // The stored value is what CheckForStartRecording reads; a scenario going false only
            // clears it and stops nothing.
            scenarioStarted = scenarioStartedEvent.Value;
            CheckForStartRecording();
        }

        /// <summary>
        /// Resolves the address text, pings it and, on success, shows the connection and saves the
        /// typed text under SOFTWARE\KbPort when it differs from the stored address. ETCIPAddress
        /// is updated before the ping, so a failed ping still leaves the new address set. Also
        /// called from MetroWindow_Loaded with null arguments.
        /// </summary>
        private void GOBtn_Click(object sender, RoutedEventArgs e)
        {
            string hostAddress = screenCaptureService.GetURL(BRADATOServerAddressTB.Text);
            bradatoService.ETCIPAddress = hostAddress ?? "";

            try
            {
                Ping pingSender = new Ping();

                if (hostAddress != null)
                {
                    // Ping.Send throws for a host it cannot resolve, which the catch reports as an
                    // incorrect host address.
                    PingReply reply = pingSender.Send(hostAddress);
                    if (reply.Status == IPStatus.Success)
                    {
                        ConnectionTb.Text = "Connected to BRADATO server: " + hostAddress;

                        // Saves the typed text rather than the resolved host; when the KbPort key
                        // is absent, the null-conditional calls skip the save.
                        if (screenCaptureService.InitializeAddress() != this.BRADATOServerAddressTB.Text)
                        {
                            this.bradatoService.ETCIPAddress = hostAddress;
                            RegistryKey rkey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\KbPort", true);
                            rkey?.SetValue("ETCIPAddress", this.BRADATOServerAddressTB.Text);
                            rkey?.Close();
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(string.Format("Cannot connect to BRADATO server: {0}. Status: {1}", hostAddress, reply.Status),
                            "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Incorrect Address value entered: " + this.BRADATOServerAddressTB.Text, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Incorrect host address: " + hostAddress + ". " + ex.Message,
                    "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Async void because it is an event handler; WndProc also calls it directly to start
        /// streaming.
        /// </summary>
        private async void StartCaptureBtn_Click(object sender, RoutedEventArgs e)
        {
            await StartStreaming();
        }

        /// <summary>
        /// Starts ffmpeg capture of the selected screen to the BRADATO server. Any old ffmpeg is killed
        /// first. If BRADATO does not report a port, 13250 is used. An unknown acceleration name leaves
        /// QSV. The previous token is cancelled and a new one is made for this run.
        /// </summary>
        private async Task StartStreaming()
        {
            try
            {
                // Kill any running instances of ffmpeg in case stop did not get called
                KillFFMPEGProcesses();

                // The second argument asks GetURL for the streaming destination rather than the
                // plain host used for ping and recording.
                string BRADATOServerStreamingDestinationAddress = screenCaptureService.GetURL(BRADATOServerAddressTB.Text, true);
                string fps = screenCaptureService.GetFPS(FPSTS);
                string resolution = screenCaptureService.GetResolution(ResolutionTS);
                // Taken raw from the text box, which PreviewTextInput keeps to digits;
                // SetPacketSizeButton_Click restarts the stream so a new value is read here.
                string packetSize = BRADATOPacketSizeTB.Text;

                ScreenCaptureService.Acceleration acceleration = ScreenCaptureService.Acceleration.QSV;
                ScreenCaptureService.IPProtocol ipProtocol = ScreenCaptureService.IPProtocol.UDP;
                try
                {
                    Enum.TryParse(selectedAcceleration, out acceleration);
                }
                catch (Exception) { }

                // ipProtocol stays UDP unless the switch is on.
                if (UDPTCP.IsOn)
                {
                    ipProtocol = ScreenCaptureService.IPProtocol.TCP;
                }

                if (screenCaptureService.IsFfmpegExists())
                {
                    try
                    {
                        int destinationPort = 13250;
                        try
                        {
                            destinationPort = bradatoService.GetStreamingDestinationPort();
                        }
                        catch (Exception) { }

                        // FPS and resolution are locked while a stream runs, and the buttons swap
                        // so only Stop is offered.
                        FPSTS.IsEnabled = false;
                        ResolutionTS.IsEnabled = false;
                        StartCaptureBtn.Visibility = Visibility.Hidden;
                        StopCaptureBtn.Visibility = Visibility.Visible;
                        // StopStreaming cancels whatever source this field holds, so it must point
                        // at this run's source before the capture starts.
                        cancelSource.Cancel();
                        cancelSource = new CancellationTokenSource();
                        currentlyStreaming = true;

                        // Size as width x height, e.g. "1920x1080"; the Bounds X and Y offsets
                        // place the capture on the chosen monitor within the desktop, e.g. X 1920
                        // for a monitor right of a 1920-wide primary.
                        string screenResolution = streamingScreen.Bounds.Width + "x" + streamingScreen.Bounds.Height;
                        await screenCaptureService.StartScreenCapture(cancelSource, BRADATOServerStreamingDestinationAddress, fps, resolution,
                            destinationPort, packetSize, acceleration, ipProtocol, streamingScreen.Bounds.X, streamingScreen.Bounds.Y, screenResolution).ContinueWith(tsk =>
                            {
                                // Only a faulted capture resets the UI; a cancelled or finished
                                // one does not. StopStreaming touches controls, so it is sent to
                                // the UI thread.
                                if (tsk.IsFaulted)
                                {
                                    Dispatcher.Invoke(new Action(StopStreaming));
                                }
                            });
                    }
                    catch (Exception) { StopStreaming(); }
                }
                else
                {
                    // Without ffmpeg nothing else changes, though any old ffmpeg was already
                    // killed at the start.
                    System.Windows.MessageBox.Show("Ffmpeg.exe not found in the configured path. Please check the path in config or contact application support",
                        "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception ex)
            {
                // Errors outside the capture are only written to the console; the UI is left as it
                // was.
                Console.WriteLine(ex.ToString());
            }
        }

        private void StopCaptureBtn_Click(object sender, RoutedEventArgs e)
        {
            StopStreaming();
        }

        /// <summary>
        /// Must run on the UI thread because it resets controls. It cancels the current run's
        /// token, clears currentlyStreaming so automatic triggers may start again, and kills every
        /// ffmpeg process.
        /// </summary>
        private void StopStreaming()
        {
            FPSTS.IsEnabled = true;
            ResolutionTS.IsEnabled = true;
            StopCaptureBtn.Visibility = Visibility.Hidden;
            StartCaptureBtn.Visibility = Visibility.Visible;
            cancelSource.Cancel();
            currentlyStreaming = false;
            KillFFMPEGProcesses();
        }

        private void Info_MouseDown(object sender, RoutedEventArgs e)
        {
            InfoWindow window = new InfoWindow();

            window.ShowDialog();
        }

        /// <summary>
        /// Checked also fires when the constructor or Loaded sets IsChecked, so those calls write
        /// the setting back as well. The read-only open is replaced by a writable one; a missing
        /// key throws on SetValue and the catch ignores it.
        /// </summary>
        private void ManualControlRB_Checked(object sender, RoutedEventArgs e)
        {
            if (ManualControlRB.IsChecked == true)
            {
                RecordingStatusTB.Text = "Manual";
                ToggleManualControlSection(Visibility.Visible);
                simLinkMode = SimLinkMode.Manual;

                try
                {
                    RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("AutomaticControl", 0);
                    gartaRelKey.Close();
                }
                catch (System.Exception e1)
                {

                }
            }
        }

        /// <summary>
        /// Mirror of ManualControlRB_Checked: hides the manual record controls, sets Automatic mode
        /// and stores 1.
        /// </summary>
        private void AutomaticControlRB_Checked(object sender, RoutedEventArgs e)
        {
            if (AutomaticControlRB.IsChecked == true)
            {
                RecordingStatusTB.Text = "Automatic";
                ToggleManualControlSection(Visibility.Hidden);
                simLinkMode = SimLinkMode.Automatic;

                try
                {
                    RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("AutomaticControl", 1);
                    gartaRelKey.Close();
                }
                catch (System.Exception e1)
                {

                }
            }
        }

        /// <summary>
        /// The null checks cover calls made while the XAML is still loading, when these elements
        /// may not be created yet.
        /// </summary>
        private void ToggleManualControlSection(Visibility option)
        {
            if (RecordBtn != null)
                RecordBtn.Visibility = option;

            if (RecordBtnImg != null)
                RecordBtnImg.Visibility = option;

        }

        private void ExitBtn_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Window hook for WM_COPYDATA messages sent by other simulator software. dwData picks the
        /// command: 1 software started, 2 stopped, 3 log text, 4 new session, 5 end session, any
        /// other value is logged. lpData is read as cbData ANSI bytes.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Every other message passes through untouched.
            if (msg == Win32.WM_COPYDATA)
            {
                // lParam points at the sender's COPYDATASTRUCT, which is read into a managed copy
                // before use.
                Win32.COPYDATASTRUCT cds = Marshal.PtrToStructure<Win32.COPYDATASTRUCT>(lParam);
                int copyDataID = (int)cds.dwData;
                // Exactly cbData bytes are read, so a terminating zero sent by the caller becomes
                // part of the string and no name below would match it.
                string copyDataString = Marshal.PtrToStringAnsi(cds.lpData, cds.cbData);

                switch (copyDataID)
                {
                    case Link.eventStartApplication:
                        {
                            SupportedSoftware supportedSoftware;
                            // Names compare without regard to case; any name not listed counts as
                            // HALUI, so an unknown sender is still treated as a simulator start.
                            if (string.Compare(copyDataString, "medsman", StringComparison.OrdinalIgnoreCase) == 0)
                                supportedSoftware = SupportedSoftware.MedsManager;
                            else if (string.Compare(copyDataString, "noelle", StringComparison.OrdinalIgnoreCase) == 0)
                                supportedSoftware = SupportedSoftware.Noelle;
                            else if (string.Compare(copyDataString, "hal", StringComparison.OrdinalIgnoreCase) == 0)
                                supportedSoftware = SupportedSoftware.HALUI;
                            else if (string.Compare(copyDataString, "monitor", StringComparison.OrdinalIgnoreCase) == 0)
                                supportedSoftware = SupportedSoftware.HalVitalSigns;
                            else if (string.Compare(copyDataString, "newborn hal", StringComparison.OrdinalIgnoreCase) == 0)
                                supportedSoftware = SupportedSoftware.NewbornHAL;
                            else if (string.Compare(copyDataString, "SUSIE", StringComparison.OrdinalIgnoreCase) == 0)
                                supportedSoftware = SupportedSoftware.Susie;
                            else if (string.Compare(copyDataString, "PEDIATRIC HAL", StringComparison.OrdinalIgnoreCase) == 0)
                                supportedSoftware = SupportedSoftware.PediatricHal;
                            else if (string.Compare(copyDataString, "ONEYEAROLD HAL", StringComparison.OrdinalIgnoreCase) == 0)
                                supportedSoftware = SupportedSoftware.OneYearOldHal;
                            else if (string.Compare(copyDataString, "PREMIE HAL", StringComparison.OrdinalIgnoreCase) == 0)
                                supportedSoftware = SupportedSoftware.PremieHal;
                            else
                                supportedSoftware = SupportedSoftware.HALUI;

                            // HalVitalSigns starts streaming and MedsManager changes nothing;
                            // every other name marks a simulator as running, but only when no
                            // other source is connected, so a start message is ignored while LLEAP
                            // is connected.
                            switch (supportedSoftware)
                            {
                                case SupportedSoftware.HalVitalSigns:
                                case SupportedSoftware.MedsManager:
                                    if (supportedSoftware == SupportedSoftware.HalVitalSigns)
                                    {
                                        // Starts a stream without checking currentlyStreaming;
                                        // StartStreaming kills any running ffmpeg first.
                                        StartCaptureBtn_Click(null, null);
                                    }
                                    break;
                                default:
                                    if (connectedSimulatorSoftware == ConnectedSimulatorSoftware.None)
                                    {
                                        SimulationSoftwareTextBlock.Text = "Gaumard UNI is running";
                                        connectedSimulatorSoftware = ConnectedSimulatorSoftware.Gaumard;

                                        if (simLinkMode == SimLinkMode.Automatic)
                                        {
                                            bradatoService.StartRecording("");
                                        }
                                        bradatoService.LogEvent("[New Session Started]", true);
                                    }
                                    break;
                            }
                            break;
                        }

                    case Link.eventStopApplication:
                        {
                            // Stopping "monitor" ends streaming whatever source is connected; the
                            // recording part below acts only for the Gaumard source.
                            if (string.Compare(copyDataString, "monitor", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                StopCaptureBtn_Click(null, null);
                            }

                            if (connectedSimulatorSoftware == ConnectedSimulatorSoftware.Gaumard)
                            {
                                if (simLinkMode == SimLinkMode.Automatic)
                                {
                                    bradatoService.StopRecording();
                                }

                                // Resetting to None lets the next start message mark a simulator
                                // as running again.
                                connectedSimulatorSoftware = ConnectedSimulatorSoftware.None;
                                SimulationSoftwareTextBlock.Text = noSimulatorSoftwareRunning;
                            }
                            break;
                        }

                    case Link.eventLogEvent:
                        {
                            // Log text is forwarded as sent, with true as the second argument,
                            // unlike LogChanged which passes false.
                            if (connectedSimulatorSoftware == ConnectedSimulatorSoftware.Gaumard)
                            {
                                bradatoService.LogEvent(copyDataString, true);
                            }
                            break;
                        }

                    // A new session restarts recording in Automatic mode and logs the same marker
                    // as a software start.
                    case Link.eventSessionStarted:
                        {
                            if (connectedSimulatorSoftware == ConnectedSimulatorSoftware.Gaumard)
                            {
                                if (simLinkMode == SimLinkMode.Automatic)
                                {
                                    bradatoService.StartRecording("");
                                }
                                bradatoService.LogEvent("[New Session Started]", true);
                            }
                            break;
                        }

                    case Link.eventSessionStop:
                        {
                            if (connectedSimulatorSoftware == ConnectedSimulatorSoftware.Gaumard)
                            {
                                if (simLinkMode == SimLinkMode.Automatic)
                                {
                                    bradatoService.StopRecording();
                                }
                            }
                            break;
                        }

                    // Unrecognised IDs are still logged, with the ID and text, while the Gaumard
                    // source is connected.
                    default:
                        if (connectedSimulatorSoftware == ConnectedSimulatorSoftware.Gaumard)
                        {
                            bradatoService.LogEvent("Got copy data " + copyDataID.ToString() + " " + copyDataString, true);
                        }
                        break;
                        
                }
            }

            // handled stays false, so every message, including WM_COPYDATA, goes on to default
            // processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// The HwndSource exists only once the window is loaded, so WndProc is hooked here and no
        /// WM_COPYDATA sent earlier is seen.
        /// </summary>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ((HwndSource)(PresentationSource.FromVisual(this))).AddHook(WndProc);

            // Both buttons are cleared first so the one checked next changes state and runs its
            // Checked handler, reapplying the mode read in the constructor.
            AutomaticControlRB.IsChecked = false;
            ManualControlRB.IsChecked = false;

            switch (simLinkMode)
            {
                case SimLinkMode.Automatic:
                    AutomaticControlRB.IsChecked = true;
                    break;
                case SimLinkMode.Manual:
                    ManualControlRB.IsChecked = true;
                    break;
            }

            // Auto-connects to the saved BRADATO server. GOBtn_Click may show a message box from
            // inside Loaded.
            if (BRADATOServerAddressTB.Text != "")
            {
                GOBtn_Click(null, null);
            }
        }

        /// <summary>
        /// In Automatic mode, values 2 and 7 start a titled recording; any other value stops
        /// recording.
        /// </summary>
        private void VideoRecordingEventChanged(object sender, PropertyChangedEventArgs e)
        {
            if (runningOnlyLaerdalPatientMonitors)
            {
                return;
            }

            if (simLinkMode == SimLinkMode.Automatic)
            {
                if (this.videoRecordingEvent.Value == 2 || this.videoRecordingEvent.Value == 7)
                {
                    bradatoService.StartRecording(GenerateSessionTitle());
                }
                else
                {
                    bradatoService.StopRecording();
                }
            }
        }

        /// <summary>
        /// Does nothing while manikin is null, e.g. before the first connect or after the
        /// connectivity thread drops a lost connection.
        /// </summary>
        private void ProcessDataFromServer(object sender, ElapsedEventArgs e)
        {
            if (manikin != null)
            {
                manikin.ProcessDataFromServer();
            }
        }

        /// <summary>
        /// Turns the latest archive log entry into text and logs it; processEventXML returns false
        /// for entries it does not know, and nothing is logged then.
        /// </summary>
        private void LogChanged(object sender, PropertyChangedEventArgs args)
        {
            if (runningOnlyLaerdalPatientMonitors)
            {
                return;
            }

            bool isParameter, isVitals;
            string eventText;

            if (processEventXML(log.Value, out eventText, out isParameter, out isVitals))
            {
                bradatoService.LogEvent(eventText, false);
            }
        }

        /// <summary>
        /// Depth-first search with each node checked before its children and children before later
        /// siblings; returns the first node whose name matches exactly, case included, or null.
        /// </summary>
        private XmlNode FindNode(XmlNodeList list, string nodeName)
        {
            if (list.Count > 0)
            {
                foreach (XmlNode node in list)
                {
                    if (node.Name.Equals(nodeName))
                        return node;

                    if (node.HasChildNodes)
                    {
                        XmlNode foundNode = FindNode(node.ChildNodes, nodeName);
                        if (foundNode != null)
                            return foundNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tries each entry kind in turn, Event, DrugEvent, Comment, InstructorFeedback and
        /// ParameterValues, and the first kind found decides the text. GetElementsByTagName
        /// searches the whole document, and only the first element found is used. LoadXml throws on
        /// malformed XML, which is not caught here.
        /// </summary>
        private bool processEventXML(string eventXML, out string eventText, out bool isParameter, out bool isVitals)
        {
            string front = "";
            eventText = "";
            isParameter = false;
            isVitals = false;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(eventXML);
            XmlNodeList eventList = doc.GetElementsByTagName("Event");
            if (eventList.Count > 0)
            {
                // An Event without EventId gives false and nothing is logged.
                string eventId = eventList[0].Attributes.GetNamedItem("EventId")?.Value;
                if (eventId == null)
                    return false;

                eventText = Translation.TranslateEvent(eventId, null);

                XmlNode eventValueNode = FindNode(eventList[0].ChildNodes, "EventValue");
                if (eventValueNode != null)
                {
                    // Example: a translated value of "On" gives "<translated event> = On"; an
                    // empty translation leaves only the event text.
                    string eventValue = Translation.TranslateEventValue(eventId, eventValueNode.InnerText);
                    if (eventValue != "")
                        eventText += " = " + eventValue;
                }
                return true;
            }

            XmlNodeList drugs = doc.GetElementsByTagName("DrugEvent");
            if (drugs.Count > 0)
            {
                XmlNode drugNode = drugs[0];
                string doseAndUnit = drugNode.Attributes.GetNamedItem("DoseAndUnit")?.Value;
                string concentrationAndUnit = drugNode.Attributes.GetNamedItem("ConcentrationAndUnit")?.Value;
                string drugId = drugNode.Attributes.GetNamedItem("DrugId")?.Value;
                string route = drugNode.Attributes.GetNamedItem("RouteEnumId")?.Value;
                string action = "Unknown";
                string drugName = "???";

                // Example: DrugId "Laerdal.Drug.Epinephrine" gives drugName "Epinephrine"; an id
                // without the prefix becomes "???".
                if (drugId == null || !drugId.Contains("Laerdal.Drug."))
                {
                    drugId = "???";
                }
                else
                {
                    drugName = drugId?.Substring("Laerdal.Drug.".Length);
                }
                if (doseAndUnit == null)
                {
                    doseAndUnit = "???";
                }
                if (concentrationAndUnit == null)
                {
                    concentrationAndUnit = "???";
                }
                if (route == null)
                {
                    route = "???";
                }

                // Route names map to action text; any other route, including the "???" fallback,
                // gives an empty action.
                if (route == "BOLUS")
                {
                    action = "IV/IO push with dose";
                }
                else if (route == "ORAL")
                {
                    action = "Tablet with dose";
                }
                else if (route == "MEDICINE_INFUSION")
                {
                    action = "IV infusion pump started with rate";
                }
                else if (route == "SPRAY")
                {
                    action = "Spray with dose";
                }
                else
                {
                    action = "";
                }

                DrugEventType drugEvent = new DrugEventType();

                // Copies known attributes into the drug event and ignores the rest. Numbers parse
                // with the invariant culture, so "0.5" reads the same on every locale; a value
                // bool.Parse or int.Parse cannot read throws out of this method.
                for (int index = 0; index < drugNode.Attributes.Count; index++)
                {
                    XmlAttribute attr = drugNode.Attributes[index];
                    switch (attr.Name)
                    {
                        case "DrugId":
                            drugEvent.DrugId = attr.Value;
                            break;
                        case "RouteEnumId":
                            drugEvent.RouteEnumId = attr.Value;
                            break;
                        case "Dose_ISO":
                            drugEvent.Dose_ISO = double.Parse(attr.Value, CultureInfo.InvariantCulture.NumberFormat);
                            break;
                        case "Dose_ISOSpecified":
                            drugEvent.Dose_ISOSpecified = bool.Parse(attr.Value);
                            break;
                        case "DoseAndUnit":
                            drugEvent.DoseAndUnit = attr.Value;
                            break;
                        case "ConcentrationAndUnit":
                            drugEvent.ConcentrationAndUnit = attr.Value;
                            break;
                        case "Started":
                            drugEvent.Started = bool.Parse(attr.Value);
                            break;
                        case "StartedSpecified":
                            drugEvent.StartedSpecified = bool.Parse(attr.Value);
                            break;
                        case "CapTotalSeconds":
                            drugEvent.CapTotalSeconds = int.Parse(attr.Value, CultureInfo.InvariantCulture.NumberFormat);
                            break;
                        case "Alias":
                            drugEvent.Alias = attr.Value;
                            break;
                        case "Role":
                            drugEvent.Role = attr.Value;
                            break;
                        case "Reporter":
                            drugEvent.Reporter = attr.Value;
                            break;
                        case "NotInScenario":
                            drugEvent.NotInScenario = bool.Parse(attr.Value);
                            break;
                        case "NotInScenarioSpecified":
                            drugEvent.NotInScenarioSpecified = bool.Parse(attr.Value);
                            break;
                    }
                }

                // The returned text is the translation of the copied drug event.
                eventText = Translation.TranslateDrug(drugEvent);

                string logText = drugName + ", " + concentrationAndUnit + ", " + action + doseAndUnit;

                return true;
            }

            XmlNodeList comments = doc.GetElementsByTagName("Comment");
            if (comments.Count > 0)
            {
                // Comment text is returned as written, with no translation.
                string comment = comments[0].InnerText;
                if (comment == null)
                    return false;

                eventText = comment;

                return true;
            }

            XmlNodeList feedbacks = doc.GetElementsByTagName("InstructorFeedback");
            if (feedbacks.Count > 0)
            {
                // The feedback text is tagged with the selected language, or the OS UI culture
                // when none is chosen, before translation.
                InstructorFeedbackType fb = new InstructorFeedbackType();
                TranslatableStringType qs = new TranslatableStringType();
                qs.Lang = selectedLanguage ?? CultureInfo.InstalledUICulture.Name;
                qs.Value = FindNode(feedbacks[0].ChildNodes, "Feedback").InnerText;
                fb.Feedback = qs;


                IDictionary<string, string> parameters = new Dictionary<string, string>();
                XmlNode feedbackNode = feedbacks[0];
                if (feedbackNode == null)
                    return false;


                string messageText = feedbackNode.InnerText;
                if (messageText == null)
                    return false;

                // Only Reporter, Tag and ReferencedFile are copied from the feedback element.
                for (int index = 0; index < feedbackNode.Attributes.Count; index++)
                {
                    XmlAttribute attr = feedbackNode.Attributes[index];
                    switch (attr.Name)
                    {
                        case "Reporter":
                            fb.Reporter = attr.Value;
                            break;
                        case "Tag":
                            fb.Tag = attr.Value;
                            break;
                        case "ReferencedFile":
                            fb.ReferencedFile = attr.Value;
                            break;
                    }
                }

                XmlNode argumentsNode = FindNode(feedbacks[0].ChildNodes, "Arguments");
                if (argumentsNode != null)
                {
                    // Arguments go through a dictionary, so a repeated Name keeps the last value.
                    foreach (XmlNode node in argumentsNode.SelectNodes("NameValue"))
                    {
                        string name = node.Attributes.GetNamedItem("Name").Value;
                        string value = node.Attributes.GetNamedItem("Value").Value;
                        parameters[name] = value;
                    }

                    NameValueType[] arguments = new NameValueType[parameters.Count];
                    front = messageText;
                    int idx = 0;
                    foreach (KeyValuePair<string, string> keyValue in parameters)
                    {
                        NameValueType nvt = new NameValueType();

                        nvt.Name = keyValue.Key;
                        nvt.Value = keyValue.Value;


                        arguments[idx++] = nvt;

                        // Replaces only the first "{Name}" in the text; e.g. "Gave {dose}" with
                        // dose "1 mg" becomes "Gave 1 mg".
                        string param = "{" + keyValue.Key + "}";
                        int i = front.IndexOf(param);
                        if (i != -1)
                        {
                            string before = front.Substring(0, i);
                            string after = front.Substring(i + param.Length);
                            front = before + keyValue.Value + after;
                        }
                    }
                    messageText = front;

                    fb.Arguments = arguments;
                }

                // The returned text comes from translating the feedback object with its argument
                // list.
                eventText = Translation.TranslateFeedback(fb);

                return true;
            }


            XmlNodeList parameterChanges = doc.GetElementsByTagName("ParameterValues");
            if (parameterChanges.Count > 0)
            {
                // Only the first child of the first ParameterValues element is read, and it must
                // be a ParameterValue element.
                XmlNode parameterNode = parameterChanges[0].FirstChild;
                if (parameterNode.Name == "ParameterValue")
                {
                    string paramId = parameterNode.Attributes.GetNamedItem("ParamId")?.Value;
                    string paramValue = parameterNode.Attributes.GetNamedItem("ParamValue")?.Value;
                    if (paramId == null || paramValue == null)
                        return false;

                    // The last two dot-separated parts give the parent and parameter names; an id
                    // with no dot gives false.
                    string[] parameterIds = paramId.Split('.');
                    if (parameterIds.Length < 2)
                        return false;

                    string parentParamName = parameterIds[parameterIds.Length - 2];
                    string paramName = parameterIds[parameterIds.Length - 1];
                    string units = "";

                    // These checks use the parent name before any spacing is added, e.g. "SpO2" or
                    // "CardiacOutput".
                    if (parentParamName == "HeartRate")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "Ecg")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "PAP")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "bradatoO2")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "SpO2")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "Temp")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "CardiacOutput")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "Respiration")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "TOF")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "N2O")
                    {
                        isVitals = true;
                    }
                    else if (parentParamName == "O2")
                    {
                        isVitals = true;
                    }


                    // Units are the text after the first underscore up to the next one:
                    // "Rate_Percent" gives "%", "a_b_c" gives "b".
                    if (paramName.Contains("_"))
                    {
                        units = paramName.Split('_')[1];
                        if (units == "Percent")
                        {
                            units = "%";
                        }
                    }

                    // Puts a space before each capital after the first letter: "TargetValue"
                    // becomes "Target Value", "SpO2" becomes "Sp O2".
                    StringBuilder labelBuilder = new StringBuilder();
                    char lastChar = '\0';
                    foreach (char c in paramName)
                    {
                        if (char.IsUpper(c) && labelBuilder.Length != 0 && lastChar != ' ')
                        {
                            labelBuilder.Append(' ');
                        }
                        labelBuilder.Append(c);
                        lastChar = c;
                    }
                    paramName = labelBuilder.ToString();
                    labelBuilder = new StringBuilder();
                    lastChar = '\0';
                    foreach (char c in parentParamName)
                    {
                        if (char.IsUpper(c) && labelBuilder.Length != 0 && lastChar != ' ')
                        {
                            labelBuilder.Append(' ');
                        }
                        labelBuilder.Append(c);
                        lastChar = c;
                    }
                    parentParamName = labelBuilder.ToString();

                    front = parentParamName + ", ";
                    isParameter = true;

                    // These checks use the spaced parent name, so only one-word parents such as
                    // "Eyes" match as written; Eyes gets no prefix and no parameter flag, Heart
                    // and Airway only lose the prefix.
                    if (parentParamName == "Eyes")
                    {
                        front = "";
                        isParameter = false;
                    }
                    else if (parentParamName == "Heart")
                    {
                        front = "";
                    }
                    else if (parentParamName == "Airway")
                    {
                        front = "";
                    }
                    else if (parentParamName == "Convulsions")
                    {
                        isParameter = false;
                    }
                    else if (parentParamName == "Secretions")
                    {
                        isParameter = false;
                    }

                    // Preset changes are never flagged as parameters, whatever their parent.
                    if (paramName == "Preset")
                    {
                        isParameter = false;
                    }


                    string paramVal = paramValue;
                    paramVal = paramVal.Replace('_', ' ');

                    string logText;
                    if (units == "")
                    {
                        logText = front + paramName + " = " + paramVal;
                    }
                    else
                    {
                        logText = front + paramName + " = " + paramVal + " " + units;
                    }
                    // The returned text comes from Translation lookups on the raw paramId and
                    // paramValue, not from the spaced label.
                    eventText = Translation.TranslateResponse(paramId) + " = " + Translation.TranslateResponseValue(paramId, paramValue);
                    return true;
                }
            }

            // No known element was found, so the caller logs nothing.
            return false;
        }

        /// <summary>
        /// Needs a non-null manikin. Known types map to display names, Unknown gives "Unknown
        /// Manikin", and any other value gives "New Manikin " plus its enum name.
        /// </summary>
        private string GetManikinName()
        {
            string manikinName = "Unknown";
            ManikinNameEnum manikinType = manikin.GetManikinType();
            switch (manikinType)
            {
                case ManikinNameEnum.SimMan3G:
                    manikinName = "SimMan 3G";
                    break;
                case ManikinNameEnum.Trauma:
                    manikinName = "SimMan 3G Trauma";
                    break;
                case ManikinNameEnum.TraumaWithMystic2:
                    manikinName = "SimMan 3G Mystic";
                    break;
                case ManikinNameEnum.SimManEssential:
                    manikinName = "SimMan Essential";
                    break;
                case ManikinNameEnum.SimManEssentialBleeding:
                    manikinName = "SimMan Essential Bleeding";
                    break;
                case ManikinNameEnum.SimManClassic:
                    manikinName = "SimMan Classic";
                    break;
                case ManikinNameEnum.SimMomG1:
                    manikinName = "SimMom Group";
                    break;
                case ManikinNameEnum.SimMomG1NoDelivery:
                    manikinName = "SimMom Manual Delivery";
                    break;
                case ManikinNameEnum.SimMomG1WithDelivery:
                    manikinName = "SimMom Automatic Delivery";
                    break;
                case ManikinNameEnum.SimJuniorG1:
                    manikinName = "SimJunior";
                    break;
                case ManikinNameEnum.SimBabyG1:
                    manikinName = "SimBaby";
                    break;
                case ManikinNameEnum.SimNewBClassic:
                    manikinName = "SimNewB Classic";
                    break;
                case ManikinNameEnum.ALSSim:
                    manikinName = "ALS Simulator";
                    break;
                case ManikinNameEnum.SimManALS:
                    manikinName = "SimMan ALS";
                    break;
                case ManikinNameEnum.Compulsion:
                    manikinName = "MC Kelly Advanced";
                    break;
                case ManikinNameEnum.CompulsionAdvanced:
                    manikinName = "MC Kelly Basic";
                    break;
                case ManikinNameEnum.CompulsionAdult:
                    manikinName = "MC Kid";
                    break;
                case ManikinNameEnum.NursingAnne:
                    manikinName = "Nursing Anne Simulator";
                    break;
                case ManikinNameEnum.NursingKelly:
                    manikinName = "Nursing Kelly Simulator";
                    break;
                case ManikinNameEnum.NursingKid:
                    manikinName = "Nursing Kid Simulator";
                    break;
                case ManikinNameEnum.NursingBaby:
                    manikinName = "Nursing Baby Simulator";
                    break;
                case ManikinNameEnum.PrematureAnne:
                    manikinName = "Premature Anne Simulator";
                    break;
                case ManikinNameEnum.RAManikin:
                    manikinName = "RA Simulator";
                    break;
                case ManikinNameEnum.RAAdvancedSkillTrainer:
                    manikinName = "RA Advanced Skill Trainer";
                    break;
                case ManikinNameEnum.SoundsTrainer:
                    manikinName = "Sounds Trainer";
                    break;
                case ManikinNameEnum.BPTrainer:
                    manikinName = "BP Trainer";
                    break;
                case ManikinNameEnum.ECGTrainer:
                    manikinName = "ECG Trainer";
                    break;
                case ManikinNameEnum.SP:
                    manikinName = "Standardized Patient";
                    break;
                case ManikinNameEnum.TaskTrainer:
                    manikinName = "Task Trainer";
                    break;
                case ManikinNameEnum.Sim_Baby:
                    manikinName = "SimBaby";
                    break;
                case ManikinNameEnum.Sim_NewB:
                    manikinName = "SimNewB";
                    break;
                case ManikinNameEnum.Sim_Nursing_Anne:
                    manikinName = "Nursing Anne Simulator";
                    break;
                case ManikinNameEnum.SimNewBRAQCPR2:
                    manikinName = "RAQCPR2";
                    break;
                case ManikinNameEnum.Unknown:
                    manikinName = "Unknown Manikin";
                    break;
                default:
                    manikinName = "New Manikin " + manikinType.ToString();
                    break;
            }
            return manikinName;
        }

        /// <summary>
        /// Manual toggle based on the BRADATO service's recording state. The title includes LLEAP
        /// details only when connected.
        /// </summary>
        private void RecordBtn_Click(object sender, RoutedEventArgs e)
        {
            if (bradatoService.isRecording)
            {
                bradatoService.StopRecording();
                // The label follows the action just taken; the next click reads isRecording again
                // rather than the label.
                this.RecordBtn.Content = "      START RECORD";

            }
            else
            {
                if (connectedToLaerdal)
                {
                    bradatoService.StartRecording(GenerateSessionTitle());

                }
                else
                {
                    bradatoService.StartRecording("");
                }

                this.RecordBtn.Content = "      STOP RECORD";
            }
        }

        /// <summary>
        /// Cancels the stream token and aborts both background threads; connectedToLaerdal is
        /// cleared first so the connectivity loop's own test also ends it.
        /// </summary>
        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (cancelSource != null)
            {
                cancelSource.Cancel();
            }
            if (simulatorCheckThread != null)
            {
                simulatorCheckThread.Abort();
            }
            if (laerdalConnectivityThread != null)
            {
                connectedToLaerdal = false;
                laerdalConnectivityThread.Abort();
            }
        }

        /// <summary>
        /// Marking the input handled drops it, so only digits reach the packet size box.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void SetPacketSizeButton_Click(object sender, RoutedEventArgs e)
        {
            // Text that is not a whole number is ignored with no message.
            if (int.TryParse(BRADATOPacketSizeTB.Text, out int packetSize))
            {
                // Outside 200 to 1492 the user must confirm: 1500 or 150 asks, 1400 goes through
                // without asking.
                if (packetSize < 200 || packetSize > 1492)
                {
                    //UDP protocol can personally handle up to 65535 bytes and around 700 is optimal. 
                    //UDP can always be broken down to a minimum size of 512 bytes for various purposes, but IPv4 can drop packets above 1500 bytes or more. 
                    //Anything above 1492 bytes could be problematic, and you should ideally stay under 1472 bytes, 1480 at most.
                    MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                    DialogResult result = System.Windows.Forms.MessageBox.Show(
                        string.Format("Setting the packet size less than {0} or more than {1} generally will break functionality. Do you want to continue?", 200, 1492), "Confirm Packet Size", buttons);

                    if (result == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                }
                // Written to SOFTWARE\KbPort only when it differs from the stored size; a missing
                // key skips the save.
                if (int.Parse(screenCaptureService.InitializePacketSize()) != packetSize)
                {
                    RegistryKey rkey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\KbPort", true);
                    rkey?.SetValue("PacketSize", packetSize.ToString());
                    rkey?.Close();
                }

                // A running stream is restarted so StartStreaming reads the new size from the text
                // box.
                if (currentlyStreaming)
                {
                    StopStreaming();
                    this.Dispatcher.Invoke(async () =>
                    {
                        await StartStreaming();
                    });
                }
            }
        }

        /// <summary>
        /// Saves loopback as the simulator address before disconnecting, so any later reconnect by
        /// SimulatorCheckThread targets the local computer.
        /// </summary>
        private void DisconnectFromLLEAP(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                laerdalSimulatorIP = "127.0.0.1";
                SaveLLEAPIPAddress(laerdalSimulatorIP);

                if (manikin != null)
                {
                    if (manikin.IsConnected)
                    {
                        manikin.Disconnect();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows the simulator picker as a modal dialog; when the chosen simulator can connect, it
        /// shows the wait dialog, pings for the best address and connects on the UI thread. Errors
        /// are swallowed, and the finally block closes the wait dialog on every path.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            PleaseWaitDialog pwd = new PleaseWaitDialog();

            try
            {
                DaltaRix.Startup.SelectSimulatorWindow selectSimulatorWindow = new DaltaRix.Startup.SelectSimulatorWindow(new Lleap.EventHub.Handler.Services.LleapEventHubHandler.LleapEventHubHandlerService());
                selectSimulatorWindow.ShowDialog();
                if (selectSimulatorWindow.Simulator != null && selectSimulatorWindow.Simulator.CanConnect)
                {
                    pwd.Show();
                    string ipAddress = selectSimulatorWindow.Simulator.PingToFindBestIP(true).ToString();
                    ConnectToLLEAP(ipAddress);
                    // Stores the raw address after connecting, so even a loopback pick shows its
                    // address instead of "local computer".
                    laerdalSimulatorIP = ipAddress;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                pwd.Close();
            }
        }

        /// <summary>
        /// Opens the key writable, creating it when absent, so the first save also makes the key.
        /// </summary>
        private void SaveLLEAPIPAddress(string laerdalSimulatorIP)
        {
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
            if (rkey == null)
            {
                rkey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
            }
            rkey.SetValue("RemoteLLEAPIPAddress", laerdalSimulatorIP);
            rkey.Close();
        }

        private string GetSavedLLEAPIPAddress()
        {
            string laerdalSimulatorIP = "127.0.0.1";
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
            if (rkey == null)
            {
                rkey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
            }
            laerdalSimulatorIP = rkey.GetValue("RemoteLLEAPIPAddress") as string;
            if (laerdalSimulatorIP == null)
            {
                laerdalSimulatorIP = "127.0.0.1";
            }
            rkey.Close();

            return laerdalSimulatorIP;
        }

        /// <summary>
        /// Saves the chosen monitor by device name, which the constructor matches on the next
        /// start. A running stream is stopped and, after the UI thread blocks for one second,
        /// started again on the new screen.
        /// </summary>
        private void SetMonitorBtn_Click(object sender, RoutedEventArgs e)
        {
            MonitorSelectorWindow monitorSelect = new MonitorSelectorWindow(streamingScreen);
            if (monitorSelect.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                streamingScreen = monitorSelect.selectedScreen;

                try
                {
                    RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("SelectedMonitor", streamingScreen.DeviceName);
                    gartaRelKey.Close();
                }
                catch (System.Exception e1)
                {

                }

                if (currentlyStreaming)
                {
                    StopStreaming();
                    Thread.Sleep(1000);
                    this.Dispatcher.Invoke(async () =>
                    {
                        await StartStreaming();
                    });
                }
            }
        }

        /// <summary>
        /// An OS override stores the chosen culture name; otherwise the field becomes null and an
        /// empty string is saved. Either way Translation switches at once, so later events use the
        /// new language.
        /// </summary>
        private void ShowLanguageDialog(object sender, MouseButtonEventArgs e)
        {
            LanguageSelectorWindow languageSelect = new LanguageSelectorWindow(selectedLanguage);
            if (languageSelect.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    if (languageSelect.overrideOperatingSystem)
                    {
                        selectedLanguage = languageSelect.selectedLanguage;
                        gartaRelKey.SetValue("SelectedLanguage", selectedLanguage);
                    }
                    else
                    {
                        selectedLanguage = null;
                        gartaRelKey.SetValue("SelectedLanguage", "");
                    }
                    gartaRelKey.Close();
                }
                catch (System.Exception ex)
                {

                }
                Translation.SetLanguage(new CultureInfo(selectedLanguage ?? CultureInfo.InstalledUICulture.Name));
            }
        }

        /// <summary>
        /// Stores 1 or 0, which the constructor reads on the next start.
        /// </summary>
        private void StreamOnStartupTS_Toggled(object sender, RoutedEventArgs e)
        {
            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                gartaRelKey.SetValue("StreamOnStartup", StreamOnStartupTS.IsOn ? 1 : 0);
                gartaRelKey.Close();
            }
            catch (System.Exception e1)
            {

            }
        }

        /// <summary>
        /// Stores 30 when on and 15 when off; the constructor turns the switch on only for 30, and
        /// the change applies to the next stream since the switch is locked while streaming.
        /// </summary>
        private void FPSTS_Toggled(object sender, RoutedEventArgs e)
        {
            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                gartaRelKey.SetValue("FPS", FPSTS.IsOn ? 30 : 15);
                gartaRelKey.Close();
            }
            catch (System.Exception e1)
            {

            }
        }

        /// <summary>
        /// Stores 1080 when on and 720 when off; the constructor turns the switch on only for 1080.
        /// </summary>
        private void ResolutionTS_Toggled(object sender, RoutedEventArgs e)
        {
            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                gartaRelKey.SetValue("Resolution", ResolutionTS.IsOn ? 1080 : 720);
                gartaRelKey.Close();
            }
            catch (System.Exception e1)
            {

            }
        }

        private void UDPTCP_Toggled(object sender, RoutedEventArgs e)
        {
            // The constructor sets this switch before the window is shown, and that change must
            // not be written back or restart a stream.
            if (!IsVisible)
            {
                return;
            }
            try
            {
                RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                gartaRelKey.SetValue("UDPTCP", UDPTCP.IsOn ? 1 : 0);
                gartaRelKey.Close();
            }
            catch (System.Exception e1)
            {

            }

            BRADATOPacketSizeTB.IsEnabled = !UDPTCP.IsOn;
            SetPacketSizeButton.IsEnabled = !UDPTCP.IsOn;

            // A running stream restarts so the new protocol applies at once.
            if (currentlyStreaming)
            {
                StopStreaming();
                this.Dispatcher.Invoke(async () =>
                {
                    await StartStreaming();
                });
            }
        }

        /// <summary>
        /// Fills the box with the enum names so a selected value parses back in StartStreaming;
        /// this runs during InitializeComponent, before the constructor sets the saved selection.
        /// </summary>
        private void selectedAccelerationCB_Initialized(object sender, EventArgs e)
        {
            foreach (ScreenCaptureService.Acceleration acc in Enum.GetValues(typeof(ScreenCaptureService.Acceleration)))
            {
                selectedAccelerationCB.Items.Add(acc.ToString());
            }
        }

        /// <summary>
        /// Stores the name and, when streaming, stops, blocks the UI thread one second and starts
        /// again with the new acceleration.
        /// </summary>
        private void selectedAccelerationCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectedAccelerationCB.SelectedValue != null)
            {
                selectedAcceleration = selectedAccelerationCB.SelectedValue.ToString();

                try
                {
                    RegistryKey gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel");
                    if (gartaRelKey == null)
                    {
                        gartaRelKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GartaRel", true);
                    }
                    gartaRelKey.Close();
                    gartaRelKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GartaRel", true);
                    gartaRelKey.SetValue("SelectedAcceleration", selectedAcceleration);
                    gartaRelKey.Close();
                }
                catch (System.Exception e1)
                {

                }

                if (currentlyStreaming)
                {
                    StopStreaming();
                    Thread.Sleep(1000);
                    this.Dispatcher.Invoke(async () =>
                    {
                        await StartStreaming();
                    });
                }
            }
        }
    }
}
