/*
 * Wraps the device setup window as a wizard step. The Owner setter queues creation of the window
 * on the owner's dispatcher. Start first checks that a wireless adapter, if any exists, is up, and
 * otherwise offers a Wi-Fi setup process; the application ends if the adapter is still down,
 * unless that process exited with code 1. Start then queues a fresh window that is shown and
 * started. Stop queues the window's stop and close and returns to the base step without waiting.
 * DiscoveryManager and SimulatorSelection read through the window, so a window must exist first.
 */
using DaltaRix.Wizard;
using System;
using System.Windows;
using System.Windows.Threading;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using DaltaRix.Tools;
using DaltaRix.SimulatorDiscovery;

namespace DaltaRix.Startup.DeviceSetup
{
    public class DeviceSetupWizardStep : WizardStep
    {
        private DeviceSetupWindow _setupWindow;
        private Window _owner; // needed to create _setupWindow when needed, and to set the owner.

        public SimulatorDiscoveryManager DiscoveryManager
        {
            get
            {
                return _setupWindow.DiscoveryManager;
            }
        }

        public SimulatorViewModel SimulatorSelection
        {
            get
            {
                return _setupWindow.SimulatorSelection;
            }
        }

        public Window Owner
        {
            set
            {
                _owner = value;
                // Queued rather than run inline so it happens on the owner's UI thread; a window
                // is created only if none exists yet.
                value.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (_setupWindow == null)
                        _setupWindow = new DeviceSetupWindow(this, _lleapEventHubHandlerService);
                    _setupWindow.Owner = value;
                }));
            }
            get
            {
                return _owner;
            }
        }

        public DeviceSetupWizardStep() : this(null) { }

        public DeviceSetupWizardStep(LleapEventHubHandlerService lleapEventHubHandlerService) : base(lleapEventHubHandlerService)
        {
        }

        public override void Start(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                // A machine with no wireless adapter leaves wifiPresent false and skips the setup
                // prompt entirely; the loop stops at the first adapter that is Up.
                bool wifiPresent = false;
                bool wifiUp = false;

                System.Net.NetworkInformation.NetworkInterface[] nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();

                foreach (System.Net.NetworkInformation.NetworkInterface net in nics)
                {
                    if (net.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211)
                    {
                        wifiPresent = true;

                        if (net.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                        {
                            wifiUp = true;
                            break;
                        }
                    }
                }


                if (wifiPresent && !wifiUp)
                {
                    // Reached only when a wireless adapter exists but none is up; if the returned
                    // process is null, the step just continues.
                    System.Diagnostics.Process proc = SelectSimulatorViewModel.WlanSelect("/setupwifi");
                    if (proc != null)
                    {
                        proc.WaitForExit();

                        // Interfaces are queried again after the setup process exits so the check
                        // sees any adapter it brought up.
                        nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                        foreach (System.Net.NetworkInformation.NetworkInterface net in nics)
                        {
                            if (net.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211)
                            {
                                wifiPresent = true;

                                if (net.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                                {
                                    wifiUp = true;
                                    break;
                                }
                            }
                        }
                        // If Wi-Fi is still down and the exit code is anything but 1, the whole
                        // application ends; with exit code 1, or once Wi-Fi is up, setup
                        // continues.
                        if (!wifiUp && proc.ExitCode != 1)
                        {
                            Application.Current.MainWindow.Close();
                            Environment.Exit(0);
                            return;
                        }
                        proc.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                // Failures of the check are logged only at Info level, and the window is still
                // shown below.
                Log.Info(e.ToString());
            }
            try
            {
                // Queued on the owner's dispatcher after the window that the Owner setter queued;
                // a new window replaces that one, so Owner must be set before Start.
                _owner.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _setupWindow = new DeviceSetupWindow(this, _lleapEventHubHandlerService);
                    _setupWindow.Owner = _owner;
                    _setupWindow.Show();
                    _setupWindow.Start();
                }));
            }
            catch(Exception ex)
            {
                Log.Error(ex, "Error starting device setup");
            }
        }

        public override void Stop(StopMethod method)
        {
            // Stop and Close are queued on the window's own thread, and base.Stop runs immediately
            // after, before either has happened.
            _setupWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                _setupWindow.Stop();

                _setupWindow.Close();
            }));
            base.Stop(method);
        }


    }
}
