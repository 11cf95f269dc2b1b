/*
 * Drives one wizard step that starts, or attaches to, the selected patient simulator on a
 * background task, then advances the wizard or steps it back. Start resolves the simulator's
 * service address. When no address is found for a known IP, it runs a reachability check that may
 * show a message and send the wizard back. Otherwise it checks wireless permission, may query the
 * device for its type, and asks the discovery manager to start it. The final decision runs through
 * the UI thread helper, where locally running helper processes may be killed before Next is
 * called. Stop, when called with Close during this work, waits for the task and may kill a local
 * ri_app. The simulator and startAction fields are shared by Start and Stop and are replaced while
 * Start runs.
 */
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using DaltaRix.Resources;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Threading.Tasks;
using DaltaRix.Wizard;
using DaltaRix.SimulatorDiscovery;
using DaltaRix.Wlan;
using NetDataLib;
using DaltaRix.Tools;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace DaltaRix.Startup
{
    public class StartSimulatorViewModel : WizardStep
    {
        #region Subnet state

        /// <summary>
        /// The outcome of CheckSameSubnet. Start sends the wizard back on every value except
        /// Ignore; on Ignore it reports a failure to connect.
        /// </summary>
        private enum SubNetResult
        {
            Succeed,
            Failed,
            Ignore,
            WaitAWhile
        }

        #endregion

        #region Fields

        private VirtualSimulator virtualSimulator;
        private SimulatorDiscoveryManager simulatorDiscovery;
        private SimulatorDiscoveryManager.StartActionEnum startAction;
        private Simulator simulator;
        private Window DialogOwner;
        private Task workerTask;
        /// <summary>
        /// Set on the first call to LogNetworkInterfaces, so the interface list is written to the
        /// log once per instance.
        /// </summary>
        private bool isLogged;

        #endregion

        private string details;
        public string Details
        {
            get { return details; }
            set
            {
                if (details == value)
                    return;
                details = value;
                NotifyPropertyChanged(() => Details);
            }
        }

        #region Properties

        /// <summary>
        /// Cleared when Start begins and set to true only in the success branch, after StartManikin
        /// has returned a simulator.
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// Returns the current field. Start replaces that field with the result of StartManikin, so
        /// this can read null after a failed start.
        /// </summary>
        public Simulator Simulator
        {
            get { return simulator; }
        }

        #endregion
        #region Constructors

        public StartSimulatorViewModel(SimulatorDiscoveryManager simulatorDiscovery,
            SimulatorDiscoveryManager.StartActionEnum startAction,
            Simulator simulator, Window owner, Action<Simulator> aSimulatorSelectedEvent, VirtualSimulator virtualSimulator,
            LleapEventHubHandlerService lleapEventHubHandlerService)
            : base(lleapEventHubHandlerService)
        {
            SkipOnBack = true;
            this.simulatorDiscovery = simulatorDiscovery;
            this.startAction = startAction;
            this.simulator = simulator;
            this.virtualSimulator = virtualSimulator;
            DialogOwner = owner;

            // The selection callback runs synchronously during construction, with the simulator
            // exactly as passed in, before Start has run.
            if (aSimulatorSelectedEvent != null)
                aSimulatorSelectedEvent.Invoke(simulator);
        }
        #endregion

        #region Private methods
        private void LogNetworkInterfaces(NetworkInterface[] nifs)
        {
            if (isLogged)
                return;

            isLogged = true;

            var infos = new List<string>();
            infos.Add("Network interfaces: ");

            foreach (var ni in nifs)
            {
                infos.Add("");
                infos.Add("   " + string.Format("{0}, {1}, {2}",  ni.NetworkInterfaceType, ni.Description, ni.Id));
                var ipv4Properties = NetworkTools.GetIPv4PropFromInterface(ni);
                // Interfaces without IPv4 properties are still named in the log, but their
                // addresses are not listed.
                if (ipv4Properties == null)
                {
                    infos.Add("   skipped since not IPv4");
                    continue;
                }
                var ipProperties = ni.GetIPProperties();
                if (ipProperties != null)
                {
                    foreach (var unicastIPAddressInformation in ipProperties.UnicastAddresses)
                    {
                        infos.Add("   " + string.Format("{0} / {1}", unicastIPAddressInformation.Address, unicastIPAddressInformation.IPv4Mask));
                    }
                    
                    infos.Add("   " + string.Format("Index: {0}, APIPAact: {1}, APIPAenab: {2}, DHCP: {3}",
                        ipv4Properties.Index, ipv4Properties.IsAutomaticPrivateAddressingActive, ipv4Properties.IsAutomaticPrivateAddressingEnabled, ipv4Properties.IsDhcpEnabled)); 
                }
            }
            // Everything goes out as one log entry joined by newlines. Each interface adds a blank
            // line, a type/description/id line, one address/mask line per unicast address, and the
            // index and addressing-flags line.
            Log.Info(string.Join("\n", infos.ToArray()));
        }

        private void ShowMessage(string message)
        {
            // Logs the message, then shows a box owned by DialogOwner through WindowDispatcher,
            // because Start calls this from a worker task.
            Log.Info(message);

            Tools.Tools.WindowDispatcher.Invoke(new Action(() =>
            {
                MessageBox.Show(DialogOwner, message, Tools.Tools.ProgramName);
            }));
        }

        /// <summary>
        /// Returns only Ignore or WaitAWhile. Ignore is returned for an unusable interface index or
        /// IP, a local address, a reachable host, or a non-wireless adapter. WaitAWhile is
        /// returned, after a message, when an address is still unknown or when a wireless adapter
        /// cannot reach the host.
        /// </summary>
        private SubNetResult CheckSameSubnet()
        {
            Log.Info("Checking subnet for {0} with address {1} on interfaceindex {2}", simulator.Name, simulator.IP, simulator.InterfaceIndex);

            // Check if we can do a ping
            int ifindex = simulator.InterfaceIndex;
            if (!Simulator.IsValidInterfaceIndex(ifindex))
                return SubNetResult.Ignore;

            IPAddress remoteAddress;
            // An IP text that does not parse, such as a host name, ends the check with Ignore.
            if (!IPAddress.TryParse(simulator.IP, out remoteAddress))
                return SubNetResult.Ignore;

            var nifs = NetworkInterface.GetAllNetworkInterfaces();

            LogNetworkInterfaces(nifs);

            // Early out if it is a local address
            bool localHost = NetworkTools.IsLocalHost(nifs, remoteAddress);
            Log.Info("Is {0} a local host address: {1}", remoteAddress, localHost);
            if (localHost)
                return SubNetResult.Ignore;


            // Look for the adapter
            var networkInterface = NetworkTools.FindNetworkInterface(nifs, ifindex);

            // Ping / try to reach the IP address
            IPAddress localAddress, netmask, linkBoxCompatibleAddress;
            // IsReachable also fills in the local address, the netmask and a suggested
            // link-box-compatible address; below, these are used only for logging.
            var state = NetworkTools.IsReachable(networkInterface, remoteAddress, out localAddress, out netmask, out linkBoxCompatibleAddress);
            Log.Info("IsReachable: {0}", state);

            // A reachable host yields Ignore, so Start goes on to show the generic failure message
            // instead of stepping back.
            if (state == NetworkTools.ReachableResult.Reachable)
            {
                return SubNetResult.Ignore;
            }
            if (state == NetworkTools.ReachableResult.RemoteAddressUnknown)
            {
                ShowMessage(Texts.WaitOnRemoteAddress);
                return SubNetResult.WaitAWhile;
            }
            if (state == NetworkTools.ReachableResult.MissingLocalAddress)
            {
                ShowMessage(Texts.WaitOnLocalAddress);
                return SubNetResult.WaitAWhile;
            }


            // True when the suggested address is not link-box compatible; it only selects the word
            // used in the next log line.
            var switchToStaticOrDhcp = !NetworkTools.IsLinkBoxCompatible(linkBoxCompatibleAddress);
            Log.Info("Need to change to {0} address", switchToStaticOrDhcp ? "DHCP" : "static IP");
            Log.Info("Suggested address: {0}", linkBoxCompatibleAddress);
            Log.Info("Adapter name: {0}", networkInterface.Name);
            Log.Info("Adapter address: {0} / {1}", localAddress, netmask);

            // Failed
            if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Wireless80211)
            {
                Log.Info("Ignoring non-reachability because adapter is not wireless");
                ShowMessage(Texts.PatientSimulatorNotReachable);
                return SubNetResult.Ignore;
            }

            var ssid = WlanTools.GetCurrentlyConnectedSSID(networkInterface);
            var msg = string.Format(Texts.SelectNetwork_FailedToReach2, simulator.Name, ssid);

            ShowMessage(msg);
            return SubNetResult.WaitAWhile;
        }


        #endregion

        #region Public Functions
        /// <summary>
        /// Runs discovery and start on a worker task. UI-bound results and the Next/Back calls are
        /// posted back through the UI thread helper. Any exception is logged and reported as a failure
        /// to connect.
        /// </summary>
        public override void Start(CancellationToken token)
        {
            // Result is cleared before the task starts, so a read during the attempt does not see
            // the outcome of an earlier run.
            Result = false;

            workerTask = Task.Run(() =>
            {
                try
                {
                    IPAddress realLocalIPAddress;
                    bool pingFailed;
                    // A null target means no service address was resolved. pingFailed adds the
                    // ping note to the failure message below, and realLocalIPAddress is reused if
                    // the device has to be queried.
                    var target = simulator.GetWCFSapsServiceUri(out realLocalIPAddress, out pingFailed);
                    Log.Info("Main target: '{0}', IP: '{1}', PingFailed: {2}", target, simulator.IP, pingFailed);
                    // The subnet check runs only when an IP is known. With no IP and no target,
                    // the code continues to the wireless check and the start attempt.
                    if (target == null && !string.IsNullOrEmpty(simulator.IP))
                    {
                        var res = CheckSameSubnet();
                        Log.Info("ChangeSubNetIfNeeded: {0}", res);
                        switch (res)
                        {
                            case SubNetResult.WaitAWhile:
                            case SubNetResult.Succeed:
                            case SubNetResult.Failed:
                                // Step back and try again
                                Back();
                                return;
                        }

                        // IsReadyForNext and ContinueImmediately are set together with
                        // WizardMessage on each failure path in this method, and also before the
                        // success branch.
                        IsReadyForNext = true;
                        ContinueImmediately = true;
                        WizardMessage = new WizardMessage(Texts.UnableToConnectToSimulator, Texts.FailedToConnectPleaseTryAgain +
                                                                                            (pingFailed ? " " + Texts.PingingTheSimulatorFailed : ""), "", "");
                        return;
                    }


                    if (!Tools.Tools.CheckAllowWireless(simulator))
                    {
                        string simName = Simulator.GetManikinDisplayName(simulator.ManikinType);
                        var message = string.Format(Texts.Wlan_NotAllowedToConnect2, Tools.Tools.ProgramName, simName);
                        
                        IsReadyForNext = true;
                        ContinueImmediately = true;
                        WizardMessage = new WizardMessage(Texts.UnableToConnectToSimulator, message, "", "");
                        return;
                    }

                    Simulator.ConnectionResult = new SimulatorConnectionResult(Simulator, 0);

                    // Devices of unknown type, or added by hand, are queried first. The answer
                    // decides whether the start action becomes StartSimPadLinkBox or
                    // AlreadyStarted, replacing the action given to the constructor.
                    if (simulator.ManikinType == ManikinNameEnum.UnknownManikin || simulator.ManualItem)
                    {
                        simulator.RequestSimulatorInformation(realLocalIPAddress);
                        if (simulator.IsSimPadLinkBox)
                            startAction = SimulatorDiscoveryManager.StartActionEnum.StartSimPadLinkBox;
                        else
                            startAction = SimulatorDiscoveryManager.StartActionEnum.AlreadyStarted;
                        string errorMessage;
                        if (!SimulatorDiscoveryManager.CanConnect(simulator, out errorMessage))
                        {
                            IsReadyForNext = true;
                            ContinueImmediately = true;
                            WizardMessage = new WizardMessage(Texts.UnableToConnectToSimulator, errorMessage, "", "");
                            // Unlike the other failure paths, this one calls Next right after
                            // setting the message.
                            Next();
                            return;
                        }
                    }

    
                    // StartManikin returns either the simulator to use or null. The field is
                    // replaced in both cases, and the null case is handled on the UI thread below.
                    simulator = simulatorDiscovery.StartManikin(simulator, startAction, virtualSimulator);

                    Tools.Tools.RunOnUIThread(new Action(() =>
                    {

                        Log.Info("Simulator start returned");

                        // The local process checks apply only when attaching to an already started
                        // simulator from the instructor application, while a process whose name
                        // contains voiceconferenceapplication runs on this machine.
                        if (simulator != null && startAction == SimulatorDiscoveryManager.StartActionEnum.AlreadyStarted)
                        {
                            Log.Info("Simulator was already started");
                            // Bug #49090 - warn about local RI_App and VCA, they will be killed later anyways
                            if (Tools.Tools.IsInstructorApplication && IsVCARunningLocally())
                            {
                                // When ri_app also runs here and the simulator is not the local
                                // engine, the user must confirm killing both processes, and Cancel
                                // steps the wizard back. In the other case only the voice
                                // conference process is killed, without asking.
                                if (IsRiAppRunningLocally() && !simulator.IsLocalSimEngine)
                                {
                                    // both ri_app and VCA are running locally, this is not supported!
                                    bool canceled = false;
                                    Tools.Tools.RunOnUIThread(new Action(() =>
                                    {
                                        if (MessageBox.Show(Application.Current != null ? Application.Current.MainWindow : null, Resources.Texts.WarningMustKillVCAAndRiApp, Resources.Texts.WarningLocalSimulatorRunning, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                                        {
                                            KillLocalRiApp();
                                            KillLocalVCA();
                                        }
                                        else
                                        {
                                            Back();
                                            canceled = true;
                                        }
                                    }));
                                    if (canceled)
                                        return;
                                }
                                else
                                {
                                    KillLocalVCA();
                                }
                            }
                        }

                        Log.Info("Ready to connect");
                        IsReadyForNext = true;
                        ContinueImmediately = true;
                        // A null simulator still reaches this point, so the failure message is set
                        // instead of calling Next, and Result stays false.
                        if (simulator == null)
                        {
                            var message = Texts.FailedToConnectPleaseTryAgain;

                            Log.Error(Texts.UnableToConnectToSimulator + ": " + message + " (bug 47577)");
                            WizardMessage = new WizardMessage(Texts.UnableToConnectToSimulator, message, "", "");
                        }
                        else
                        {
                            Log.Info("Simulator started, ready to connect");
                            Result = true;

                            // Continue to the next step after exit this thread. Necessary for express start to work.
                            Next();
                        }
                    }));
                }
                catch (Exception ex)
                {
                    // Exceptions thrown in the worker body, such as from the subnet check or
                    // StartManikin, end up here. They are shown as the generic failure message,
                    // and neither Back nor Next is called.
                    Log.Info(string.Format("Error connecting: {0}", ex));
                    IsReadyForNext = true;
                    ContinueImmediately = true;
                    WizardMessage = new WizardMessage(Texts.UnableToConnectToSimulator, Texts.FailedToConnectPleaseTryAgain, "", "");
                }
            }
            );
        }
        /// <summary>
        /// Kills each process whose lower-cased name contains the search text, so partial matches
        /// count too. A process that cannot be read or killed is skipped by the empty catch.
        /// </summary>
        private void KillLocalVCA()
        {
            // We must kill an existing VCA running locally
            foreach (var p in Process.GetProcesses())
            {
                try
                {
                    if (p.ProcessName.ToLower().Contains("voiceconferenceapplication"))
                    {
                        p.Kill();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns at the first process whose lower-cased name contains the text, using the same
        /// match as KillLocalVCA.
        /// </summary>
        private bool IsVCARunningLocally()
        {
            foreach (var p in Process.GetProcesses())
            {
                if (p.ProcessName.ToLower().Contains("voiceconferenceapplication"))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Uses the same substring match and per-process error handling as KillLocalVCA, for names
        /// that contain ri_app.
        /// </summary>
        private void KillLocalRiApp()
        {
            foreach (var p in Process.GetProcesses())
            {
                try
                {
                    if (p.ProcessName.ToLower().Contains("ri_app"))
                    {
                        p.Kill();
                    }
                }
                catch { }
            }
        }

        private bool IsRiAppRunningLocally()
        {
            foreach (var p in Process.GetProcesses())
            {
                if (p.ProcessName.ToLower().Contains("ri_app"))
                {
                    return true;
                }
            }
            return false;
        }

        

        /// <summary>
        /// The extra cleanup runs only for StopMethod.Close, after Start has created its task and
        /// while a simulator is set.
        /// </summary>
        public override void Stop(StopMethod method)
        {
            base.Stop(method);

            // Bug #43157
            if (method != StopMethod.Close || workerTask == null || simulator == null)
                return;
            

            Log.Info($"Closing during starting of simulator / master: {simulator.SimulationMaster} / is local engine: {simulator.IsLocalSimEngine} / action: {startAction}");

            // Check if workertask is still running and wait a bit if weed
            for (int i = 0; i < 20; ++i)
            {
                if (workerTask.IsCompleted || IsRiAppRunningLocally())
                    break;             

                Thread.Sleep(1000);
            }
            
            // Unstarted or stopped process
            if (!IsRiAppRunningLocally() || !string.IsNullOrEmpty(simulator.SimulationMaster))
            {
                Log.Info("No process or master already set");
                return;
            }

            // Process not finished but running
            if (simulator.IsLocalSimEngine || startAction == SimulatorDiscoveryManager.StartActionEnum.StartVirtual || startAction == SimulatorDiscoveryManager.StartActionEnum.StartSimPadLinkBox)
            {
                Log.Info("Kill local ri_app");
                KillLocalRiApp();
            }
        }

        #endregion
    }
}
