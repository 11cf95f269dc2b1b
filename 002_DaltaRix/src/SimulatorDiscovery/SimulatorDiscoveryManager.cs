/*
 * Discovers simulators and related devices and keeps one merged list of them for the user
 * interface. Entries come from mDNS service records, from alive-data packets requested on a
 * repeating timer, from Bluetooth LE advertisements, and from virtual placeholders for a local
 * engine that is not yet running. Update rebuilds the list from scratch under a lock on
 * _simulators, and a one-shot timer schedules the next pass. Each record passes through
 * CheckServerVersionAccess to set its version and licence flags and CanConnect, and the static
 * CanConnect runs the last checks before a connection. Start must run before any discovery, and
 * StartManikin can launch a local simulation engine process and reduce the list to that one entry.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Documents;
using System.Windows.Input;
using Lleap.Ui.Base.Bases;
using LLEAPGattClient;
using DaltaRix.Resources;
using DaltaRix.Tools;
using MDNSServices;
using NetDataLib;
using static DaltaRix.Startup.ManikinNameLists;
using Timer = System.Timers.Timer;
using Version = System.Version;

namespace DaltaRix.SimulatorDiscovery
{
    public class SimulatorDiscoveryManager : PropertyChangedBase
    {
        /// <summary>
        /// mDNS service types that are browsed or recognised. StripMdnsServiceName cuts a full
        /// service name just before the first of the bridge, monitor, engine or LLEAP types it
        /// finds; the two SimPad types are not cut off.
        /// </summary>
        private const string SimBridgeMdnsServiceName = "_simbridge._tcp";
        private const string SimMonitorMdnsServiceName = "_simmonitor._tcp";
        private const string SimEngineMdnsServiceName = "_simse._tcp";
        private const string LLEAPMdnsServiceName = "_lleaphost._tcp";
        private const string SimPadMdnsServiceName = "_workstation._tcp";
        private const string SimPadMdnsServiceNameNew = "_ssh._tcp";
        /// <summary>
        /// Process name of the local simulation engine. It is used to find, close and count running
        /// instances, while the launched file is ri_app.exe.
        /// </summary>
        private const string SIM_SERVER_NAME = "ri_app";
        /// <summary>
        /// Browser created in the constructor with the chosen service types. It does not connect
        /// until Start or StartBonjourOnly, and its ServiceList is read on every Update pass.
        /// </summary>
        private readonly Bonjour _bonjourDetection;
        /// <summary>
        /// Set when an engine found by mDNS or alive data runs on this host; Update resets it to
        /// false at the start of each pass.
        /// </summary>
        private bool _isLocalSimulatorRunning;
        /// <summary>
        /// Repeating 2 s timer that requests alive data; its handler disables it for the length of
        /// each request.
        /// </summary>
        private readonly Timer _simman3GDetection;
        /// <summary>
        /// One-shot 2 s timer (AutoReset false) that drives Update; each pass turns it back on when
        /// it finishes unless discovery was stopped.
        /// </summary>
        private readonly Timer _updateTimer;

        private Version _currentLinkboxPlusSwVersion =
            Version.Parse("0.0.0.0"); // Never show wrong message if it has not been initialized

        private Version _currentLinkboxSwVersion =
            Version.Parse("0.0.0.0"); // Never show wrong message if it has not been initialized

        private Version _localApplicationVersion = Version.Parse("0.0.0.0");
        /// <summary>
        /// Local protocol version as major.minor, taken from the file version of the assembly that
        /// holds AliveData. Being readonly, only the constructor sets it; InitializeVersions also
        /// uses it as the fallback upper bound for simulator interface versions.
        /// </summary>
        private readonly Version _localProtocolVersion = Version.Parse("0.0.0.0");

        /// <summary>
        /// Highest Linkbox interface version ("ifver") accepted; a higher one gives a Major
        /// difference with the server counted as newer. Loaded from configuration in
        /// InitializeVersions.
        /// </summary>
        private Version _maximumAcceptedLinkboxInterfaceVersion =
            Version.Parse("0.0.0.0"); // Never show wrong message if it has not been initialized

        /// <summary>
        /// Highest simulation engine protocol version accepted; a higher one gives a Major
        /// difference. InitializeVersions falls back to the local protocol version when the setting
        /// is missing or does not parse.
        /// </summary>
        private Version _maximumAcceptedSimulatorInterfaceVersion =
            Version.Parse("0.0.0.0"); // Never show wrong message if it has not been initialized

        // Version control server and Linkbox
        private Version
            _minimumRequiredLinkboxPlusSwVersion =
                Version.Parse("0.0.0.0"); // Never show wrong message if it has not been initialized

        /// <summary>
        /// Minimum software version of a plain Linkbox. A lower announced version gives a Major
        /// difference; Linkbox Plus devices use the separate minimum above.
        /// </summary>
        private Version
            _minimumRequiredLinkboxSwVersion =
                Version.Parse("0.0.0.0"); // Never show wrong message if it has not been initialized

        /// <summary>
        /// Minimum application version of a simulation engine found by mDNS or alive data; a lower
        /// one gives a Major difference with the server counted as older.
        /// </summary>
        private Version _minimumRequiredSimulatorSwVersion =
            Version.Parse("0.0.0.0"); // Never show wrong message if it has not been initialized

        /// <summary>
        /// Gates AddVirtualSimulator, so when false no local virtual placeholders appear in the
        /// list.
        /// </summary>
        private bool _allowStartingVirtualManikin = true;
        /// <summary>
        /// Main list of discovered entries, cleared and refilled on each Update pass. The list
        /// object is also the lock that Update, Stop, the snapshot properties and the BLE handler
        /// take.
        /// </summary>
        private readonly List<Simulator> _simulators = new List<Simulator>();
        /// <summary>
        /// LLEAP clients persist across passes and are dropped only when ConsiderDisappeared
        /// returns true at the start of an Update pass.
        /// </summary>
        private readonly List<LLEAPClient> _lleapClients = new List<LLEAPClient>();
        /// <summary>
        /// BLE devices reported by the BLE manager, de-duplicated by serial number;
        /// AddBLESimulators turns them into list entries on each pass.
        /// </summary>
        private readonly List<BLEDevice> _bleDevices = new List<BLEDevice>();
        /// <summary>
        /// SimPad service items merged by full service name. Update does not clear this list and
        /// nothing in this class removes entries from it.
        /// </summary>
        private readonly List<MDNSServiceItem> _simpads = new List<MDNSServiceItem>();
        /// <summary>
        /// Name index used to de-duplicate entries between sources within one pass; it is cleared
        /// on each pass. Keys compare without case, so "SIM1" and "sim1" count as the same name.
        /// </summary>
        private readonly Dictionary<string, Simulator> _nameToServerMap = new Dictionary<string, Simulator>(StringComparer.OrdinalIgnoreCase);
        // ReSharper disable once RedundantDefaultMemberInitializer
        private bool _bonjourDetectionOnly = false;
        /// <summary>
        /// Set by Stop and StopBonjourOnly; the finally blocks of Update and RequestSimMan3GAlive
        /// read it to decide whether their timer is turned back on.
        /// </summary>
        private bool _stopped;
        /// <summary>
        /// Created on the first Start and disposed and set to null by Stop, so the next Start
        /// builds a new manager.
        /// </summary>
        private BLEManager _bleManager;
        /// <summary>
        /// Localised display name given to a virtual engine that runs on this computer.
        /// </summary>
        private static readonly string VirtualName = Texts.Simulator_Virtual;
        /// <summary>
        /// Licence flags read while classifying entries: outside the patient monitor, a Major
        /// difference sets NoLicense or BasicLicense in place of VersionDiffersByMajor when one of
        /// these is true.
        /// </summary>
        public static bool HasBasicLicense = false;
        public static bool HasNoLicense = false;
        // These flags are updated by static code and read by non-static functions in an odd way.
        // Should be re-factored. Good luck.
        // See: CanConnect(Simulator simulator, out string message)
        public static bool IsConnectionToManikinAllowed = true;
        public static bool IsConnectionToRemoteVirtualSimulatorAllowed = true;
        /// <summary>
        /// Read only by the static CanConnect. When it is false the patient monitor is refused a
        /// connection to any entry connected directly to a linkbox.
        /// </summary>
        public static bool IsPatientMonitorConnectionToLinkboxAllowed = false;

        /// <summary>
        /// Reads the local protocol and application versions, creates both timers and the mDNS
        /// browser, but starts nothing; Start or StartBonjourOnly must be called afterwards. A
        /// failure while reading either version is logged and leaves that version at 0.0.0.0.
        /// </summary>
        public SimulatorDiscoveryManager(bool onlyFindLLEAPSimulators = true)
        {
            OnlyFindLLEAPSimulators = onlyFindLLEAPSimulators; // The curve trainer was mDNS-based. Now does not show 

            // Client & server communication version control
            try
            {
                // Location is the path of the loaded assembly file; its file version, not its
                // assembly version, is the one parsed below.
                Assembly aliveData = typeof(AliveData).Assembly;
                var value = FileVersionInfo.GetVersionInfo(aliveData.Location).FileVersion;
                // ReSharper disable once StringLiteralTypo
                // Example: 19.11.226.120 => Example: 19.11
                var version = Version.Parse(value);
                _localProtocolVersion = new Version(version.Major, version.Minor);
            }
            catch (Exception ex)
            {
                Log.Error("SimulatorDiscoveryManager : " + ex.Message);
            }

            try
            { 
                // GetEntryAssembly can return null, for example when called from unmanaged code,
                // so the executing assembly is used instead.
                var version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly())?.GetName()?.Version;
                if (version != null)
                {
                    // On Instructor Application and patient monitor client
                    if (Tools.Tools.IsInstructorApplication || Tools.Tools.IsPatientMonitor)
                    {
                        // 19.x.x => 19.x.x.#   Ignore the problem of 19.*.* being packaged as 19.*.*.1
                        _localApplicationVersion = new Version(version.Major, version.Minor, version.Build <= 0 ? 0 : version.Build);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("SimulatorDiscoveryManager : " + ex.Message);
            }

            // Interval in milliseconds; AutoReset keeps its default of true, so this timer repeats
            // until it is disabled.
            _simman3GDetection = new Timer { Interval = 2000 };
            _simman3GDetection.Elapsed += RequestSimMan3GAlive;

            // One-shot: it fires once after being started, and Update starts it again at the end
            // of each pass.
            _updateTimer = new Timer { Interval = 2000, AutoReset = false };
            _updateTimer.Elapsed += (s, e) => Update();

            // The bridge and engine types are always browsed. The monitor type is added only when
            // IsListSimmonitorService is false, and both SimPad types only when
            // IsListSimPadService is true.
            var bonjourServices = new List<string> { SimBridgeMdnsServiceName };
            if (!Tools.Tools.IsListSimmonitorService)
            {
                bonjourServices.Add(SimMonitorMdnsServiceName);
            }

            bonjourServices.Add(SimEngineMdnsServiceName);
            if (Tools.Tools.IsListSimPadService)
            {
                bonjourServices.Add(SimPadMdnsServiceName);
                // because of VS2 (15)
                bonjourServices.Add(SimPadMdnsServiceNameNew);
            }

            // The browser is only built here; Connect is called in Start or StartBonjourOnly.
            _bonjourDetection = new Bonjour(bonjourServices);
        }

        /// <summary>
        /// Also decides which BLE product filters Start adds, and whether the NonLLEAPSimulators
        /// types pass IsAllowedLinuxBasedSimulator.
        /// </summary>
        private bool OnlyFindLLEAPSimulators { get; set; }

        /// <summary>
        /// Raised at the end of every Update pass, from the finally block, so it also fires after a
        /// pass that failed. Passes started by a timer raise it on a thread-pool thread.
        /// </summary>
        public event Action SimulatorsChanged;

        private void RaiseSimulatorChanged()
        {
            SimulatorsChanged?.Invoke();
        }

        public bool AllowStartingVirtualManikin
        {
            get => _allowStartingVirtualManikin;
            set => _allowStartingVirtualManikin = value;
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while Update rebuilds
        /// the real list. Entries whose manikin type is in HiddenDiscoveredSimulators are removed
        /// from the copy only.
        /// </summary>
        public List<Simulator> Simulators
        {
            get
            {
                lock (_simulators)
                {
                    var returnList = new List<Simulator>(_simulators);
                    returnList.RemoveAll(s => HiddenDiscoveredSimulators.Contains(s.ManikinType));
                    return returnList;
                }
            }
        }

        /// <summary>
        /// Copy of the client list taken under the _simulators lock.
        /// </summary>
        public List<LLEAPClient> LLEAPClients
        {
            get
            {
                lock (_simulators)
                {
                    return new List<LLEAPClient>(_lleapClients);
                }
            }
        }

        /// <summary>
        /// Copy of the SimPad list taken under the _simulators lock.
        /// </summary>
        public List<MDNSServiceItem> SimPads
        {
            get
            {
                lock (_simulators)
                {
                    return new List<MDNSServiceItem>(_simpads);
                }
            }
        }

        /// <summary>
        /// Compares one server's versions with the limits and the local versions and returns the
        /// first rule that fails, in a fixed order: max protocol, min application, then local
        /// protocol and local application in each direction. Any version whose major and minor are
        /// both 0 counts as unset, and every rule that uses it is skipped. serverOldest is true
        /// when the server is older, false when it is newer, and null when nothing differs.
        /// </summary>
        internal static VersionDifference CheckServerVersionAccess(
            Version minAppVersionRequired,
            Version maxProtocolVersionAccepted,
            Version localAppVersion,
            Version localProtocolVersion,
            Version serverApplicationVersion,
            Version serverProtocolVersion,
            out bool? serverOldest)
        {
            var differenceFromMinAcceptable = VersionDifference.None;
            serverOldest = null;

            // The zero flags are taken from major and minor before any trimming, so 0.0.5 also
            // counts as unset.
            var serverProtocolVersionZero = serverProtocolVersion.Major == 0 && serverProtocolVersion.Minor == 0;
            var serverApplicationVersionZero = serverApplicationVersion.Major == 0 && serverApplicationVersion.Minor == 0;
            var localApplicationVersionZero = localAppVersion.Major == 0 && localAppVersion.Minor == 0;
            var localProtocolVersionZero = localProtocolVersion.Major == 0 && localProtocolVersion.Minor == 0;
            var maxProtocolVersionAcceptedZero = maxProtocolVersionAccepted.Major == 0 && maxProtocolVersionAccepted.Minor == 0;
            var minAppVersionRequiredZero = minAppVersionRequired.Major == 0 && minAppVersionRequired.Minor == 0;

            // Force major and minor :
            maxProtocolVersionAccepted = new Version(maxProtocolVersionAccepted.Major, maxProtocolVersionAccepted.Minor);
            // Protocol versions are compared as major.minor only, so 10.4.3 and 10.4.9 are equal.
            localProtocolVersion = new Version(localProtocolVersion.Major, localProtocolVersion.Minor);
            serverProtocolVersion = new Version(serverProtocolVersion.Major, serverProtocolVersion.Minor);

            // A build of -1 means the version had none. If the minimum is given as major.minor
            // (for example 10.4), all application versions are compared as major.minor; if it is
            // given with a build (for example 10.4.2), the build is compared too, with a missing
            // build counted as 0.
            if (minAppVersionRequired.Build <= 0 && minAppVersionRequired.Revision <= 0)
            {
                // Ignore position 3 & 4 "Build - Revision" :
                minAppVersionRequired = new Version(minAppVersionRequired.Major, minAppVersionRequired.Minor);
                localAppVersion = new Version(localAppVersion.Major, localAppVersion.Minor);
                serverApplicationVersion = new Version(serverApplicationVersion.Major, serverApplicationVersion.Minor);
            }
            else
            {
                // Force all :
                minAppVersionRequired = new Version(minAppVersionRequired.Major, minAppVersionRequired.Minor, minAppVersionRequired.Build);
                // The clamp is needed because the Version constructor throws on a negative build.
                localAppVersion = new Version(localAppVersion.Major, localAppVersion.Minor, localAppVersion.Build < 0 ? 0 : localAppVersion.Build);
                serverApplicationVersion =
                    new Version(serverApplicationVersion.Major, serverApplicationVersion.Minor, serverApplicationVersion.Build < 0 ? 0 : serverApplicationVersion.Build);
            }

            // Check :
            if (!maxProtocolVersionAcceptedZero && !serverProtocolVersionZero && serverProtocolVersion > maxProtocolVersionAccepted)
            {
                differenceFromMinAcceptable = VersionDifference.Major;
                serverOldest = false;
            }
            else if (!minAppVersionRequiredZero && !serverApplicationVersionZero && serverApplicationVersion < minAppVersionRequired)
            {
                differenceFromMinAcceptable = VersionDifference.Major;
                serverOldest = true;
            }
            else if (!localProtocolVersionZero && !serverProtocolVersionZero && serverProtocolVersion > localProtocolVersion)
            {
                differenceFromMinAcceptable = VersionDifference.Minor;
                serverOldest = false;
            }
            else if (!localProtocolVersionZero && !serverProtocolVersionZero && serverProtocolVersion < localProtocolVersion)
            {
                differenceFromMinAcceptable = VersionDifference.Minor;
                serverOldest = true;
            }
            else if (!localApplicationVersionZero && !serverApplicationVersionZero && serverApplicationVersion > localAppVersion)
            {
                differenceFromMinAcceptable = VersionDifference.Minor;
                serverOldest = false;
            }
            else if (!localApplicationVersionZero && !serverApplicationVersionZero && serverApplicationVersion < localAppVersion)
            {
                differenceFromMinAcceptable = VersionDifference.Minor;
                serverOldest = true;
            }

            // None is returned with serverOldest still null when every check passes or is switched
            // off.
            return differenceFromMinAcceptable;
        }

        /// <summary>
        /// The property pattern also returns false when the timer is null. Update disables the
        /// timer while a pass runs, so this reads false during a pass.
        /// </summary>
        public bool IsRunning => _updateTimer is { Enabled: true };

        /// <summary>
        /// Removes every comment whose message equals tip and then inserts a new one at index 0, so
        /// repeated calls leave one copy of the message at the top.
        /// </summary>
        private static void AddCommentFirst(Simulator simulator, string tip, string toolTip)
        {
            // Remove duplicated message
            if (simulator.Comments.FindAll(item => item?.Message == tip).Count > 0)
            {
                simulator.Comments.RemoveAll(item => item.Message == tip);
            }

            simulator.Comments.Insert(0, new SimulatorMessage(tip, toolTip));
        }

        /// <summary>
        /// Reads the browser's current records in two passes: simulation engines first, then bridge
        /// and monitor records, LLEAP hosts and SimPads. Engines therefore claim their names in
        /// _nameToServerMap first, and a linkbox record with an already mapped name is ignored by
        /// AddLinuxBasedSimulator. Each record is handled inside its own try, so one bad record
        /// does not stop the others.
        /// </summary>
        private void AddBonjourServers()
        {
            foreach (var pair in _bonjourDetection.ServiceList)
            {
                if (pair.Key.Contains(SimEngineMdnsServiceName))
                {
                    try
                    {
                        AddSimulationEngine(pair.Value);
                    }
                    catch (Exception ex)
                    {
                        Log.Info(ex, "Error adding simulationengine" + pair.Value?.HostName);
                    }
                }
            }

            foreach (var pair in _bonjourDetection.ServiceList)
            {
                if (pair.Key.Contains(SimMonitorMdnsServiceName) || pair.Key.Contains(SimBridgeMdnsServiceName))
                {
                    try
                    {
                        AddLinuxBasedSimulator(pair.Value);
                    }
                    catch (Exception ex)
                    {
                        Log.Info(ex, "Error adding linkbox" + pair.Value?.HostName);
                    }
                }
                else if (pair.Key.Contains(LLEAPMdnsServiceName))
                {
                    try
                    {
                        AddLLEAPClient(pair.Value);
                    }
                    catch (Exception ex)
                    {
                        Log.Info(ex, "Error adding LLEAP client" + pair.Value?.HostName);
                    }
                }
                else if (pair.Key.Contains(SimPadMdnsServiceName) || pair.Key.Contains(SimPadMdnsServiceNameNew))
                {
                    try
                    {
                        AddSimPad(pair.Value);
                    }
                    catch (Exception ex)
                    {
                        Log.Info(ex, "Error adding simpad" + pair.Value?.HostName);
                    }
                }
            }

            // Each client that still has no IP gets a connection attempt on a new task that no one
            // waits for, and its errors are dropped; every Update pass starts another attempt
            // while the IP stays empty.
            foreach (var client in _lleapClients)
            {
                if (string.IsNullOrEmpty(client.IP))
                {
                    new Task(() =>
                    {
                        try
                        {
                            client.EstablishConnection();
                        }
                        catch (Exception)
                        {
                            // Swallow
                        }
                    }).Start();
                }
            }
        }

        /// <summary>
        /// Runs after the mDNS and alive-data sources in each pass. A BLE device whose serial or
        /// name matches an entry already in the list is attached to that entry; an unmatched device
        /// that is not a Linkbox Plus becomes a BLE-only entry.
        /// </summary>
        private void AddBLESimulators()
        {
            // First, add BLE-hardware based simulator to the simulator
            // When we are done we can list up those simulators not handled by BLE above
            foreach (var bleDevice in _bleDevices)
            {
                var alreadyAdded = false;
                foreach (var sim in _simulators)
                {
                    // && binds tighter than ||, so an entry matches on an equal non-empty serial
                    // or on an equal non-empty name.
                    if (!string.IsNullOrEmpty(sim.Serial) && sim.Serial == bleDevice.SerialNumber ||
                        !string.IsNullOrEmpty(sim.Name) && sim.Name == bleDevice.BLEName)
                    {
                        alreadyAdded = true;
                        sim.BLE_Device = bleDevice;
                        break;
                    }
                }

                if (!alreadyAdded)
                {
                    // These are BLE devices that are not Linkbox Plus. 
                    // Linkbox Plus needs to be detected by MDNS
                    if (bleDevice.ProductID != BLEDevice.BluetoothProductID.LinkboxPlus)
                    {
                        var sim = new Simulator
                        {
                            Name = bleDevice.BLEName,
                            BLE_Device = bleDevice,
                            IsSimPadLinkBox = true,
                            Serial = bleDevice.SerialNumber,
                            DetectionSource = DetectionSourceEnum.BLE,
                            ManikinType = Tools.Tools.GetManikinTypeFromBLEProductID(bleDevice.ProductID),
                        };
                        // The same text is used as the message and as the tooltip.
                        sim.Comments.Add(new SimulatorMessage(Texts.OnlyOnBLEMessages, Texts.OnlyOnBLEMessages));

                        // The device is beeing updated through BLE.
                        // Let the user know by disabling the Connect to faster help the user   focus elsewhere 
                        if (bleDevice.IsUpdating)
                        {
                            sim.CanConnect = false;
                        }

                        sim.IsVirtual = false; // In the beginning, the BLE is only for LinkboxPlus. Hence, it is a real manikin
                        sim.IsRealManikin = true; // In the beginning, the BLE is only for LinkboxPlus. Hence, it is a real manikin

                        // BLE-only entries pass through the same type filter as linkbox entries
                        // found by mDNS.
                        if (IsAllowedLinuxBasedSimulator(sim.ManikinType))
                            _simulators.Add(sim);
                    }
                }
            }
        }

        /// <summary>
        /// Merges a SimPad record into the list by full service name: a known entry gains the new
        /// addresses and takes the new TXT record only if its own has length at most 1 and the new
        /// one is longer. A record with a new name is kept only if its host name contains "simpad",
        /// compared without case.
        /// </summary>
        private void AddSimPad(MDNSServiceItem item)
        {
            var foundExisting = false;
            foreach (var simpad in _simpads)
            {
                if (simpad.FullName == item.FullName)
                {
                    foreach (var address in item.Addresses)
                    {
                        simpad.AddOrUpdateAddress(address);
                    }

                    if (simpad.TxtRecord.Length <= 1 && item.TxtRecord.Length > 1)
                    {
                        simpad.TxtRecord = item.TxtRecord;
                    }

                    foundExisting = true;
                    break;
                }
            }

            if (!foundExisting)
            {
                if (item.HostName.ToLower().Contains("simpad"))
                {
                    _simpads.Add(item);
                }
            }
        }

        /// <summary>
        /// Builds or updates an entry for a device announcing the bridge or monitor service. The
        /// name is the full service name with the service type cut off, so one device announcing
        /// both services maps to one name. A mapped name is handled again only when the stored
        /// entry lacks the monitor service and this record is the monitor one; its comments are
        /// then cleared and it is refreshed in place, not added twice. The record is dropped
        /// without adding when it has no address, no "ver" or no "manikin" value.
        /// </summary>
        internal void AddLinuxBasedSimulator(MDNSServiceItem item)
        {
            Simulator sim;
            var name = StripMdnsServiceName(item.FullName);
            var serial = item.GetDictionaryValue("serial");
            var foundExistingSim = false;

            if (_nameToServerMap.ContainsKey(name))
            {
                if (!_nameToServerMap[name].SimMonitorServiceRunning &&
                    item.FullName.Contains(SimMonitorMdnsServiceName))
                {
                    sim = _nameToServerMap[name];
                    sim.CanConnect = true;
                    sim.Comments.Clear();
                    foundExistingSim = true;
                }
                else
                {
                    return;
                }
            }
            else
            {
                sim = new Simulator();
            }

            sim.Name = name;
            sim.Host = name;
            sim.Serial = serial;
            sim.SimMonitorServiceRunning = item.FullName.Contains(SimMonitorMdnsServiceName);

            // CopyFrom fills the addresses from the record; an entry with no IP location cannot be
            // reached and is not added.
            sim.CopyFrom(item);
            if (sim.IPLocations.Count == 0)
                return;

            // TXT keys read here: pf for the platform, cid for the claimant, manikin for the type
            // number, pmid for the client using it, and ver for the software version.
            var isLinkboxPlus = item.GetDictionaryValue("pf") == "PT_LINKBOX_PLUS";
            var claimedBy = item.GetDictionaryValue("cid");
            var typeStr = item.GetDictionaryValue("manikin");
            var usedByClient = item.GetDictionaryValue("pmid");
            var versionStr = item.GetDictionaryValue("ver");
            if (string.IsNullOrEmpty(versionStr))
            {
                return;
            }

            // Drops any suffix from the first '-', for example "10.4.1-beta" becomes "10.4.1"; idx
            // > 0 leaves a string that starts with '-' as it is.
            var idx = versionStr.IndexOf('-');
            if (idx > 0)
                versionStr = versionStr.Substring(0, idx);
            if (!Version.TryParse(versionStr, out _))
            {
                versionStr = "9.9.9.9"; // In case debug version does not parse
            }

            // InterFace version (introduced in 10.4 and disabled in test for LB+ old sw)
            string interfaceVersion = item.GetDictionaryValue("ifver");

            // Required
            if (string.IsNullOrEmpty(typeStr))
            {
                return;
            }
            
            // short.Parse throws on a non-numeric value; the exception reaches the try in
            // AddBonjourServers, which logs it and skips the record.
            sim.ManikinType = Tools.Tools.GetManikinTypeFromSimPadInt(short.Parse(typeStr));

            // Handle VS2, claimedBy "-2 18 18 4 1" 
            // Handle 9.7, ClaimByInstructorApp "" or a host and user name
            if (!string.IsNullOrEmpty(claimedBy))
            {
                sim.SimulationMaster = claimedBy;

                if (Tools.Tools.IsInstructorApplication)
                {
                    // Prevent simulators to show up twice in instructor app
                    if (_nameToServerMap.ContainsKey(claimedBy))
                        return;

                    // Can not connect if user is running its own sesision on simulator
                    var hostname = HostNameInfo.GetBonjourAndAliveDataName();
                    var localSimulator = GetLocalSimulator();
                    // The host names are compared without case. When the claimant is this host and
                    // the local simulator is not a linkbox, CanConnect keeps the value it already
                    // had.
                    if (claimedBy.ToLowerInvariant() != hostname.ToLowerInvariant() || (localSimulator != null && localSimulator.IsSimPadLinkBox))
                    {
                        sim.CanConnect = false;
                    }
                }
                else if (Tools.Tools.IsPatientMonitor)
                {
                    // Hack
                    // connectAllowed only applies to the user that started the sim and the sim application user (local host)
                    if (string.IsNullOrEmpty(usedByClient))
                        sim.CanConnect = true;
                    else
                    {
                        // pmid is split on '✂' and its second field is compared, without case,
                        // with this host's name; with fewer than two fields the monitor cannot
                        // connect.
                        var split = usedByClient.Split(new[] {'✂'}, StringSplitOptions.None);
                        var hostname = HostNameInfo.GetBonjourAndAliveDataName();

                        sim.CanConnect = split.Length > 1 && split[1].ToLower() == hostname.ToLower();
                    }
                }
                else
                {
                    // MSP???
                    sim.CanConnect = false;
                }
            }
            // Any client already using the device adds a "used by" comment, showing the second '✂'
            // field when there is one and the whole value otherwise.
            if (!string.IsNullOrEmpty(usedByClient))
            {
                if (sim.SimulationMaster.Length == 0 && !string.IsNullOrEmpty(claimedBy))
                    sim.SimulationMaster = claimedBy;

                var items = usedByClient.Split(new[] { '✂' }, StringSplitOptions.None);
                if (items.Length > 1)
                {
                    sim.Comments.Add(new SimulatorMessage(Texts.UsedBy + items[1], string.Empty));
                }
                else
                {
                    sim.Comments.Add(new SimulatorMessage(Texts.UsedBy + usedByClient, string.Empty));
                }
                // Set for every non-empty pmid value, whether or not this host can still connect.
                sim.PatientMonitorAlreadConnected = true;
            }

            // A missing "ifver" or one that does not parse counts as 0.0, which turns the protocol
            // checks off. The "ifver" value is passed as both the local and the server protocol
            // version, so the local-versus-server protocol checks never report a difference for a
            // Linkbox.
            if (Version.TryParse(interfaceVersion, out Version serverInterfaceVersion))
            {
                serverInterfaceVersion = new Version(serverInterfaceVersion.Major, serverInterfaceVersion.Minor);
            }
            else
            {
                serverInterfaceVersion = new Version();
            }
            if (Version.TryParse(versionStr, out Version serverApplicationVersion))
            {
                serverApplicationVersion = new Version(serverApplicationVersion.Major,
                    serverApplicationVersion.Minor,
                    serverApplicationVersion.Build <= 0 ? 0 : serverApplicationVersion.Build);
            }
            sim.IsLinkboxPlusDevice = isLinkboxPlus;
            // The Linkbox and Linkbox Plus limits from configuration take the place of the
            // simulator limits, and the current Linkbox software version takes the place of the
            // local application version.
            VersionDifference difference = CheckServerVersionAccess(
                isLinkboxPlus ? _minimumRequiredLinkboxPlusSwVersion : _minimumRequiredLinkboxSwVersion,
                _maximumAcceptedLinkboxInterfaceVersion,
                isLinkboxPlus ? _currentLinkboxPlusSwVersion : _currentLinkboxSwVersion,
                serverInterfaceVersion,
                serverApplicationVersion,
                serverInterfaceVersion,
                out var serverOldest);
            // A null serverOldest (no difference) reads as false here.
            sim.SimulatorVersionIsNewer = serverOldest == false;
            // Names the side that should be upgraded: the linkbox when it is older, otherwise this
            // program.
            var buildingBlockName = serverOldest == true ? Texts.SimPadLinkBox : Tools.Tools.ProgramName;
            var isMonitor = Tools.Tools.IsPatientMonitor;

            // A Minor difference with a newer linkbox is cleared, so only older linkboxes get the
            // "consider upgrade" comment.
            if (sim.SimulatorVersionIsNewer && difference == VersionDifference.Minor)
            {
                difference = VersionDifference.None;
            }

            // A Major difference always blocks the connection and adds the upgrade comment.
            // Outside the patient monitor a licence flag replaces VersionDiffersByMajor.
            if (difference == VersionDifference.Major && versionStr != "Debug Version")
            {
                if (!isMonitor && HasNoLicense)
                {
                    sim.NoLicense = true;
                }
                else if (!isMonitor && HasBasicLicense)
                {
                    sim.BasicLicense = true;
                }
                else
                {
                    sim.VersionDiffersByMajor = true;
                }

                sim.CanConnect = false;
                sim.Comments.Add(new SimulatorMessage(string.Format(Texts.FormatUpgradeDeviceToConnect, buildingBlockName), string.Empty));
            }
            else if (difference == VersionDifference.Minor)
            {
                if (!isMonitor && HasNoLicense)
                {
                    sim.NoLicense = true;
                }
                else if (!isMonitor && HasBasicLicense)
                {
                    sim.BasicLicense = true;
                }
                sim.VersionDiffersByMinor = true;
                sim.Comments.Add(new SimulatorMessage(string.Format(Texts.FormatConsiderUpgradeDevice, buildingBlockName), string.Empty));
            }
            else if (difference == VersionDifference.None)
            {
                if (!isMonitor && HasNoLicense)
                {
                    sim.NoLicense = true;
                }
                else if(!isMonitor && HasBasicLicense)
                {
                    sim.BasicLicense = true;
                }
            }
            
            // The patient monitor can connect only to devices that announce the monitor service.
            if (Tools.Tools.IsPatientMonitor && !sim.SimMonitorServiceRunning)
                sim.CanConnect = false;

            // ProtocolVersion is filled only for connectable entries; the others keep their
            // earlier value.
            sim.IsConnectedDirectlyToSimPadLinkBox = true; // This also implies that we are running 'Simulator.SimulationMaster != null'
            if (sim.CanConnect)
                sim.ProtocolVersion = versionStr;

            sim.IsSimPadLinkBox = true;
            // Registered before the type filter below, so a device of a type that is not shown
            // still holds its name for the rest of the pass.
            _nameToServerMap[sim.Name] = sim;

            sim.IsRealManikin = true;

            // Only outside the patient monitor, unknown types and linkboxes are made
            // non-connectable; the latter applies only when starting a virtual simulator is not
            // allowed.
            if (!isMonitor)
            {
                // Don't support simulator types other than allowed types
                if (sim.ManikinType == ManikinNameEnum.UnknownManikin)
                {
                    sim.CanConnect = false;
                }

                // Don't support simulator Linkbox unless it is VS2.
                if (!Tools.Tools.AllowStartingVirtualSimulator && sim.IsSimPadLinkBox)
                {
                    sim.CanConnect = false;
                }
            }
            
            filterForEFM_PM(sim);

             // Check the type of simulator to show.
            if (IsAllowedLinuxBasedSimulator(sim.ManikinType) && !foundExistingSim)
                _simulators.Add(sim);
        }

        /// <summary>
        /// Decides whether a device type is shown at all. The patient monitor shows every type,
        /// unknown types are always shown, then the allowed list is checked, and NonLLEAPSimulators
        /// types are shown only when discovery is not limited to LLEAP simulators.
        /// </summary>
        private bool IsAllowedLinuxBasedSimulator(ManikinNameEnum manikinType)
        {
            return
                Tools.Tools.IsPatientMonitor || // Patient monitor sees all simulators
                manikinType == ManikinNameEnum.UnknownManikin || // Always allow unknown simulator types. Perhaps it is a manikin not supported in teis version ?
                AllowedLinuxSimulators.Contains(manikinType) || // Check white-list
                (!OnlyFindLLEAPSimulators && NonLLEAPSimulators.Contains(manikinType)); // Hide non-supported LLEAP simulators if defined present
        }

        /// <summary>
        /// Updates the client for which Equals returns true for this record, or creates one named
        /// from the stripped service name; either way CopyFrom then refreshes it from the record.
        /// Errors are logged here, so the caller's own catch does not see them.
        /// </summary>
        private void AddLLEAPClient(MDNSServiceItem item)
        {
            try
            {
                LLEAPClient client = null;

                lock (_lleapClients)
                {
                    foreach (var lleapClient in _lleapClients)
                    {
                        if (lleapClient.Equals(item))
                        {
                            client = lleapClient;
                            break;
                        }
                    }

                    if (client == null)
                    {
                        client = new LLEAPClient();
                        client.Name = StripMdnsServiceName(item.FullName);
                        _lleapClients.Add(client);
                    }
                    client.CopyFrom(item);
                }
            }
            catch (Exception ex)
            {
                Log.Info(ex, "Error adding LLEAP client");
            }
        }

        /// <summary>
        /// Adds an engine built from an mDNS record. A null result means the record could not be
        /// used, and a name already in the map is skipped so the first entry seen in a pass wins.
        /// </summary>
        private void AddSimulationEngine(MDNSServiceItem item)
        {
            var sim = CreateSimulatorFromMDNS(item);
            if (sim == null)
                return;

            if (_nameToServerMap.ContainsKey(sim.Name))
            {
                Log.Info("AddSimulationEngine: Already added " + sim.Name);
                return;
            }

            filterForEFM_PM(sim);
            _simulators.Add(sim);
            _nameToServerMap[sim.Name] = sim;
        }

        /// <summary>
        /// Builds an entry from a simulation engine record, or returns null when the full name has
        /// no ';' or when either announced version does not parse. The host name is the text before
        /// the first ';', for example "hostA" from "hostA;...". Version checks, the hotfix check on
        /// this machine's registry and the session comments are all added here.
        /// </summary>
        internal Simulator CreateSimulatorFromMDNS(MDNSServiceItem item)
        {
            if (!item.FullName.Contains(";"))
            {
                return null;
            }

            string hostName = item.FullName.Substring(0, item.FullName.IndexOf(";", StringComparison.Ordinal));

            var sim = new Simulator();
            sim.CopyFrom(item);

            string manikinName = item.GetDictionaryValue("simulator");
            var manikinType = ManikinNameEnum.UnknownManikin;
            try
            {
                // Enum.Parse throws on a null, empty or unknown name; the type then stays
                // UnknownManikin.
                manikinType = (ManikinNameEnum)Enum.Parse(typeof(ManikinNameEnum), manikinName);
            }
            catch (Exception)
            {
                // Unknown manikin type
            }

            sim.ManikinType = manikinType;
            sim.IsConnectedDirectlyToSimPadLinkBox = false;

            // An engine whose host equals this machine's announced name, compared without case, is
            // the local engine.
            if (hostName.Equals(HostNameInfo.GetBonjourAndAliveDataName(), StringComparison.InvariantCultureIgnoreCase))
            {
                sim.IsLocalSimEngine = true;
                _isLocalSimulatorRunning = true;
            }

            // An empty "virtual" value counts as virtual, so only an explicit value other than "1"
            // marks a physical manikin.
            string virtualFlag = item.GetDictionaryValue("virtual");
            if (virtualFlag == string.Empty)
                virtualFlag = "1";

            sim.Host = hostName;
            if (virtualFlag == "1")
            {
                // A local virtual engine gets the localised virtual name, a remote one its host
                // name, and a physical one the "linkbox" value or, when that is empty, the host
                // name.
                sim.Name = sim.IsLocalSimEngine ? VirtualName : hostName;
                sim.IsVirtual = true;
            }
            else
            {
                var linkBoxIdName = item.GetDictionaryValue("linkbox");
                sim.Name = linkBoxIdName == string.Empty ? hostName : linkBoxIdName;
            }

            var serial = item.GetDictionaryValue("serial");
            if (!string.IsNullOrEmpty(serial))
                sim.Serial = serial;

            sim.ProtocolVersion = item.GetDictionaryValue("ver");

            sim.ApplicationVersion = item.GetDictionaryValue("aver");

            // 9.5: The new AppVersion added the value to the Alive packet, not 9.*
            if (sim.ApplicationVersion == string.Empty)
                sim.ApplicationVersion = sim.ProtocolVersion;

            var hotfixVersion = item.GetDictionaryValue("hver");
            var environmentVersion = item.GetDictionaryValue("os");
            var physicalCheckedTimeStr = item.GetDictionaryValue("trig");

            try
            {
                // Force format to major.minor
                if (Version.TryParse(sim.ProtocolVersion, out var serverProtocolVersion))
                {
                    serverProtocolVersion = new Version(serverProtocolVersion.Major, serverProtocolVersion.Minor);
                }
                else
                {
                    ClientWarningManager.get().addDataToLocalLog("Unable to parse protocol version of host " + sim.Host + ". Omitting from result list");
                    return null;
                }

                // Force format to major.minor.build
                if (Version.TryParse(sim.ApplicationVersion, out var serverApplicationVersion))
                {
                    serverApplicationVersion = new Version(serverApplicationVersion.Major,
                        serverApplicationVersion.Minor,
                        serverApplicationVersion.Build <= 0 ? 0 : serverApplicationVersion.Build);
                }
                else
                {
                    ClientWarningManager.get().addDataToLocalLog("Unable to parse application version of host " + sim.Host + ". Omitting from result list");
                    return null;
                }

                var difference = CheckServerVersionAccess(
                    _minimumRequiredSimulatorSwVersion,
                    _maximumAcceptedSimulatorInterfaceVersion,
                    _localApplicationVersion,
                    _localProtocolVersion,
                    serverApplicationVersion,
                    serverProtocolVersion,
                    out var serverOldest);
                sim.SimulatorVersionIsNewer = serverOldest == false;

                if (physicalCheckedTimeStr != string.Empty)
                    sim.Comments.Add(new SimulatorMessage(Texts.PulseChecked, string.Empty));

                if (!sim.IsVirtual) // Monitor-application cannot detect if a virtual manikin is running
                {
                    sim.SOMHotfixVersionIsOld = false;
                    Version targetVersion = new Version("0.0.0.0");
                    Version foundWin7 = new Version("0.0.0.0");
                    Version foundWinXp = new Version("0.0.0.0");
                    bool notOk7 = false;
                    bool notOkXp = false;
                    if (hotfixVersion != string.Empty)
                    {
                        Version.TryParse(hotfixVersion, out targetVersion);
                    }

                    try
                    {
                        using (var registryKey7 =
                            Lleap.Common.Abstractions.RegistryAccessor.LocalMachine.OpenSubKey(
                                "SOFTWARE\\Zalrevel Medical\\SOM Hotfix Level WIN7", false))
                        {
                            if (registryKey7 != null)
                            {
                                object obj7 = registryKey7.GetValue("Version", null);
                                if (obj7 != null)
                                {
                                    string str = obj7 as string;
                                    // new Version throws on a null or malformed value; the catch
                                    // below keeps foundWin7 at 0.0.0.0.
                                    foundWin7 = new Version(str);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Swallow
                    }

                    if (foundWin7 > targetVersion) // centOS or Windows 7
                        notOk7 = true;
                    try
                    {
                        using (var registryKeyXp =
                            Lleap.Common.Abstractions.RegistryAccessor.LocalMachine.OpenSubKey(
                                "SOFTWARE\\Zalrevel Medical\\SOM Hotfix Level XP", false))
                        {
                            if (registryKeyXp != null)
                            {
                                object objXp = registryKeyXp.GetValue("Version", null);
                                if (objXp != null)
                                {
                                    string str = objXp as string;
                                    foundWinXp = new Version(str);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Swallow
                    }

                    if (foundWinXp > targetVersion)
                        notOkXp = true;

                    // An empty "os" value checks both keys, "5.1" checks only the XP key, and any
                    // other value checks only the Windows 7 key.
                    if (environmentVersion == string.Empty)
                    {
                        sim.SOMHotfixVersionIsOld = notOk7 || notOkXp;
                    }
                    else if (environmentVersion == "5.1") // Windows XP
                    {
                        sim.SOMHotfixVersionIsOld = notOkXp;
                    }
                    else
                    {
                        sim.SOMHotfixVersionIsOld = notOk7;
                    }

                    if (sim.SOMHotfixVersionIsOld)
                        sim.Comments.Add(new SimulatorMessage(Texts.SimulatorSecurityUpdateAvailable, string.Empty));
                }

                // Only a Major difference changes the entry on this path; a Minor one only affects
                // SimulatorVersionIsNewer.
                if (difference == VersionDifference.Major)
                {
                    var isMonitor = Tools.Tools.IsPatientMonitor;
                    if (!isMonitor && HasNoLicense)
                    {
                        sim.NoLicense = true;
                    }
                    else if (!isMonitor && HasBasicLicense)
                    {
                        sim.BasicLicense = true;
                    }
                    else
                    {
                        sim.VersionDiffersByMajor = true;
                    }
                    sim.CanConnect = false;
                }

                // The comment keeps the "cid" value up to its first space and appends "/" and the
                // "cid2" value, for example "hostA 1 2" with "x" gives "hostA/x"; the full "cid"
                // value is kept as SimulationMaster.
                string simulationMaster = item.GetDictionaryValue("cid");
                if (simulationMaster != string.Empty)
                {
                    string value = $"{Texts.SimulationRunningStartedBy} ";
                    var startedBy = simulationMaster;
                    // Allow both Mac and instructor application to start a session. Remove '-1 5 44 2 1'
                    if (startedBy.IndexOf(" ", StringComparison.Ordinal) > 0)
                        startedBy = startedBy.Substring(0, startedBy.IndexOf(" ", StringComparison.Ordinal)).Trim();
                    startedBy = startedBy + "/" + item.GetDictionaryValue("cid2");
                    value += startedBy;
                    sim.Comments.Add(new SimulatorMessage(value, string.Empty));
                    sim.ScenarioDescription = value;
                    sim.SimulationMaster = simulationMaster;
                }
                else
                {
                    sim.Comments.Add(new SimulatorMessage(Texts.RunningInStartState, string.Empty));
                    sim.ScenarioDescription = Texts.RunningInStartState;
                }
            }
            catch (Exception ex)
            {
                Log.Info(ex, "SimulatorDiscovery.AddSimulationEngine: " + ex.Message);
            }

            // On this path "trig" is parsed as a date and time string; the alive-data path reads
            // its value as ticks.
            if (DateTime.TryParse(physicalCheckedTimeStr, out var lastPhysicalCheckDateTime))
                sim.LastPhysicalCheck = lastPhysicalCheckDateTime;

            // Only types in the SimMan3G list count as real manikins, and never virtual ones.
            sim.IsRealManikin = HelperFunctions.GetSimMan3GSimulatorList().Contains(sim.ManikinType) && !sim.IsVirtual;

            return sim;
        }

        /// <summary>
        /// Adds a placeholder for a local virtual engine that is not running yet: IP null, no
        /// locations, and IsLocalSimEngine set, which is what GetStartAction checks for. Each call
        /// inserts at index 0, so the Update order unknown, StandardizedPatient, TaskTrainer leaves
        /// TaskTrainer first, then StandardizedPatient, then the unknown entry. An unknown type
        /// uses the virtual name, and other types use their enum name.
        /// </summary>
        private void AddVirtualSimulator(ManikinNameEnum manikinType = ManikinNameEnum.UnknownManikin)
        {
            if (!_allowStartingVirtualManikin)
                return;

            var name = VirtualName;

            if (manikinType != ManikinNameEnum.UnknownManikin)
            {
                name = manikinType.ToString();
            }

            var sim = new Simulator {IsVirtual = true};
            sim.Name = name;
            sim.ManikinType = manikinType;
            sim.IP = null;
            sim.IPLocations = new List<MDNSServiceItemLocation>();
            sim.Host = HostNameInfo.GetBonjourAndAliveDataName();
            sim.IsLocalSimEngine = true;
            sim.Comments.Add(new SimulatorMessage(Texts.VirtualManikinWillBeStartedOnLocalComputer, string.Empty));

            try
            {
                // Version of the installed patient simulator; a failure is logged and leaves
                // ApplicationVersion unset.
                sim.ApplicationVersion = UnifiedTools.InstallationManager.Instance.GetInstallation(UnifiedTools.InstallationManager.InstallationEnum.PatientSimulator)?.Version;
            }
            catch (Exception ex)
            {
                Tools.Log.Error(ex, "Error getting application version on virtual simulator");
            }

            // Insert virtual simulator first in the list
            _simulators.Insert(0, sim);
            _nameToServerMap[name] = sim;
        }

        /// <summary>
        /// Turns alive-data packets received within the last 5000 ms into entries, using the same
        /// version rules as the mDNS engine path. An entry whose host already appears in the list,
        /// compared without case, only has its last physical check refreshed. Otherwise it is added
        /// if its name is still free in this pass, and the Simulators property change is raised at
        /// the end.
        /// </summary>
        private void AddSimMan3GServers()
        {
            var aliveDataList = ClientFacade.sGet().GetServerAliveDataNoOlderThan(SimMan3GServerAliveObsolescence);
            var localHostName = HostNameInfo.GetBonjourAndAliveDataName();
            foreach (var aliveData in aliveDataList)
            {
                var simulator = new Simulator
                {
                    IPLocations = new List<MDNSServiceItemLocation>
                    {
                        new MDNSServiceItemLocation(System.Net.IPAddress.Parse(aliveData.mIP), null)
                    },
                    IP = aliveData.mIP,
                    InterfaceIndex = 1001,
                    DetectionSource = DetectionSourceEnum.AliveData,
                };
                simulator.IPList = simulator.IP;
                simulator.ManikinType = (ManikinNameEnum)aliveData.SimMan3GManikinType;
                simulator.IsConnectedDirectlyToSimPadLinkBox = false;

                // Compares the sender with this host's announced name exactly, including case.
                if (aliveData.mSender == localHostName)
                {
                    simulator.IsLocalSimEngine = true;
                    _isLocalSimulatorRunning = true;
                }

                // A local virtual sender gets the virtual name, a remote one its sender name; a
                // physical one is named by its LinkBoxId, or by the sender when that is empty.
                if (aliveData.IsVirtualManikin)
                {
                    simulator.Name = simulator.IsLocalSimEngine ? VirtualName : aliveData.mSender;
                    simulator.IsVirtual = true;
                    simulator.Host = aliveData.mSender;
                }
                else if (aliveData.LinkBoxId == string.Empty)
                {
                    simulator.Host = aliveData.mSender;
                    simulator.Name = aliveData.mSender;
                }
                else
                {
                    simulator.Host = aliveData.mSender;
                    simulator.Name = aliveData.LinkBoxId;
                }

                simulator.ProtocolVersion = aliveData.mRev;
                // A null mARev falls back to the protocol version.
                simulator.ApplicationVersion = aliveData.mARev ?? simulator.ProtocolVersion;

                try
                {
                    if (aliveData.mSession.mPhysCheck != string.Empty)
                        simulator.Comments.Add(new SimulatorMessage(Texts.PulseChecked, string.Empty));

                    // Force format to major.minor
                    if (Version.TryParse(simulator.ProtocolVersion, out var serverProtocolVersion))
                    {
                        serverProtocolVersion = new Version(serverProtocolVersion.Major, serverProtocolVersion.Minor);
                    }

                    // Force format to major.minor.build
                    if (Version.TryParse(simulator.ApplicationVersion, out var serverApplicationVersion))
                    {
                        serverApplicationVersion = new Version(serverApplicationVersion.Major,
                            serverApplicationVersion.Minor,
                            serverApplicationVersion.Build <= 0 ? 0 : serverApplicationVersion.Build);
                    }

                    var difference = CheckServerVersionAccess(
                        _minimumRequiredSimulatorSwVersion,
                        _maximumAcceptedSimulatorInterfaceVersion,
                        _localApplicationVersion,
                        _localProtocolVersion,
                        serverApplicationVersion,
                        serverProtocolVersion,
                        out var serverOldest);
                    var buildingBlockName = serverOldest == true ? Texts.PatientSimulator : Tools.Tools.ProgramName;
                    simulator.SimulatorVersionIsNewer = serverOldest == false;

                    if (difference == VersionDifference.Major)
                    {
                        var isMonitor = Tools.Tools.IsPatientMonitor;
                        if (!isMonitor && HasNoLicense)
                        {
                            simulator.NoLicense = true;
                        }
                        else if (!isMonitor && HasBasicLicense)
                        {
                            simulator.BasicLicense = true;
                        }
                        else
                        {
                            simulator.VersionDiffersByMajor = true;
                        }
                        simulator.CanConnect = false;
                    }
                    else if (difference == VersionDifference.Minor)
                    {
                        // Temporarily fix 165822 - Computers with missing hotfix level results in problems
                        var serverSimulationEngineVersionBelongsToTreGeneration = (serverApplicationVersion.Major == 8 && serverApplicationVersion.Minor == 7);
                        // The minor warning is dropped only when both the server and this
                        // application are at 8.7.
                        var versionOfCurrentApplicationBelongsToTreGeneration = (_localApplicationVersion.Major == 8 && _localApplicationVersion.Minor == 7);

                        if (!serverSimulationEngineVersionBelongsToTreGeneration || !versionOfCurrentApplicationBelongsToTreGeneration)
                        {
                            simulator.VersionDiffersByMinor = true;
                            simulator.Comments.Add(new SimulatorMessage(string.Format(Texts.FormatConsiderUpgradeDevice, buildingBlockName), string.Empty));
                        }
                    }

                    // A running session is shown as the master value up to its first space, then
                    // "/" and the session server; here the tooltip repeats the message.
                    if (aliveData.mSession.mMaster != string.Empty)
                    {
                        string value = $"{Texts.SimulationRunningStartedBy} ";
                        var simulationMaster = aliveData.mSession.mMaster;
                        // Allow both Mac and instructor application to start a session. Remove '-1 5 44 2 1'
                        if (simulationMaster.IndexOf(" ", StringComparison.Ordinal) > 0)
                            simulationMaster = simulationMaster.Substring(0, simulationMaster.IndexOf(" ", StringComparison.Ordinal)).Trim();
                        value = value + simulationMaster + "/" + aliveData.mSession.mServer;
                        simulator.Comments.Add(new SimulatorMessage(value, value));
                        simulator.ScenarioDescription = value;
                    }
                    else
                    {
                        simulator.Comments.Add(new SimulatorMessage(Texts.RunningInStartState, Texts.RunningInStartState));
                        simulator.ScenarioDescription = Texts.RunningInStartState;
                    }
                }
                catch (Exception ex)
                {
                    Log.Info(ex, "SimulatorDiscovery.AddAliveDataServers: " + ex.Message);
                }

                // mPhysCheck is read as DateTime ticks; a value that does not parse leaves
                // LastPhysicalCheck unchanged.
                if (long.TryParse(aliveData.mSession.mPhysCheck, out var physicalCheckTicks))
                    simulator.LastPhysicalCheck = new DateTime(physicalCheckTicks);

                simulator.IsRealManikin = HelperFunctions.GetSimMan3GSimulatorList().Contains(simulator.ManikinType) && !simulator.IsVirtual;

                // Matching is by host name without case, so an engine already added from mDNS in
                // the same pass only has its physical check time refreshed.
                var existing = _simulators.FirstOrDefault(sim => sim.Host.ToLower() == simulator.Host.ToLower());
                if (existing != null)
                {
                    existing.LastPhysicalCheck = simulator.LastPhysicalCheck;
                    existing.OnUpdated();
                }
                else if (!_nameToServerMap.ContainsKey(simulator.Name))
                {
                    filterForEFM_PM(simulator);
                    _simulators.Add(simulator);
                    _nameToServerMap[simulator.Name] = simulator;
                    simulator.OnUpdated();
                }
            }

            NotifyPropertyChanged(() => Simulators);
        }

        /// <summary>
        /// Runs the final checks before a connection, in order: stored CanConnect (with one retry
        /// when a ping failed), reachability, patient monitor to linkbox, licence for manikins,
        /// licence for remote engines, then refused manikin types. Each failing gate puts its
        /// message at the top of Comments, returns it through message and returns false. On success
        /// message stays null.
        /// </summary>
        public static bool CanConnect(Simulator simulator, out string message)
        {
            message = null;
            if (!simulator.CanConnect)
            {
                // A non-null result from PingToFindBestIP means a reachable address was found, so
                // an entry blocked only by an earlier ping failure gets another chance.
                if (simulator.PingFailed && simulator.IPLocations.Count > 0 && simulator.PingToFindBestIP(false) != null)
                {
                    // A better IP was found, remove the old failure messages
                    simulator.CanConnect = true;
                    simulator.Comments.RemoveAll(item => item.Message == GetPingFailedMessage(simulator.Name, simulator.IP));
                    simulator.Comments.RemoveAll(item => item.Message == Texts.License_CannotConnectForOtherReason);
                }
                else
                {
                    message = Texts.License_CannotConnectForOtherReason;
                    AddCommentFirst(simulator, message, message);
                    return false;
                }
            }

            // Entries without IP locations, such as local virtual placeholders, skip the ping.
            if (simulator.IPLocations.Count > 0 && simulator.PingToFindBestIP(false) == null)
            {
                simulator.CanConnect = false;
                message = GetPingFailedMessage(simulator.Name, simulator.IP);
                AddCommentFirst(simulator, message, string.Format(Texts.PingFailedMessage_ToolTip, simulator.Name, simulator.IP));
                return false;
            }

            if (Tools.Tools.IsPatientMonitor && simulator.IsConnectedDirectlyToSimPadLinkBox)
            {
                // Returns before the licence and type checks, so an allowed patient monitor can
                // connect to any linkbox type.
                if (IsPatientMonitorConnectionToLinkboxAllowed)
                {
                    return true;
                }

                simulator.NoLicense = true;
                message = Texts.License_ConnectingToASimPadLinkBox;
                AddCommentFirst(simulator, message, string.Empty);
                simulator.CanConnect = false;
                return false;
            }

            // When neither licence flag is set, message stays null and that null is what goes to
            // the top of the comments.
            if (!IsConnectionToManikinAllowed && !simulator.IsVirtual && !Tools.Tools.IsPatientMonitor)
            {
                if (HasNoLicense)
                {
                    message = Texts.License_ConnectingToAPatientSimulator;
                    simulator.NoLicense = true;
                }
                else if (HasBasicLicense)
                {
                    message = Texts.License_ConnectingBasicLicense;
                    simulator.BasicLicense = true;
                }
                AddCommentFirst(simulator, message, string.Empty);
                simulator.CanConnect = false;
                return false;
            }

            if (!IsConnectionToRemoteVirtualSimulatorAllowed && !simulator.IsLocalSimEngine && !Tools.Tools.IsPatientMonitor)
            {
                if (HasNoLicense)
                {
                    message = Texts.License_ConnectingToARemoteSimulationEngine;
                    simulator.NoLicense = true;
                }
                else if (HasBasicLicense)
                {
                    message = Texts.License_ConnectingBasicLicense;
                    simulator.BasicLicense = true;
                }
                AddCommentFirst(simulator, message, string.Empty);
                simulator.CanConnect = false;
                return false;
            }

            // These types are always refused; PrematureAnne is refused everywhere except in the
            // patient monitor.
            switch (simulator.ManikinType)
            {
                case ManikinNameEnum.MCKellyAdv:
                case ManikinNameEnum.MCKellyBasic:
                case ManikinNameEnum.MCKid:
                case ManikinNameEnum.NursingAnne:
                case ManikinNameEnum.NursingKelly:
                case ManikinNameEnum.NursingKid:
                case ManikinNameEnum.NursingBaby:
                case ManikinNameEnum.SoundsTrainer:
                case ManikinNameEnum.BPTrainer:
                case ManikinNameEnum.ECGTrainer:
                case ManikinNameEnum.UnknownManikin:
                    message = Texts.License_ConnectingToThisTypeOfSimulator;
                    AddCommentFirst(simulator, message, message);
                    return false;
                case ManikinNameEnum.PrematureAnne:
                    if (!Tools.Tools.IsPatientMonitor)
                    {
                        message = Texts.License_ConnectingToThisTypeOfSimulator;
                        AddCommentFirst(simulator, message, message);
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Builds three paragraphs separated by blank lines; the same text is built again to find
        /// and remove the comment, so the name and IP must match the ones used when it was added.
        /// </summary>
        private static string GetPingFailedMessage(string name, string simulatorIP)
        {
            var lines = new List<string>
            {
                string.Format(Texts.PingFailedMessages, name, 0, simulatorIP),
                $"• {Texts.PingFailedMessages_Reason1}",
                $"• {string.Format(Texts.PingFailedMessages_Reason2, name, simulatorIP)}",
            };
            return string.Join("\n\n", lines);
        }

        /// <summary>
        /// Entry for an engine just started on this computer; the loopback IP is not null, so the
        /// IP == null branches of GetStartAction no longer match it. If the host name cannot be
        /// read, "localhost" is used.
        /// </summary>
        private static Simulator CreateLocalVirtualSimulator(ManikinNameEnum manikinType, bool isVirtual, string name)
        {
            var sim = new Simulator
            {
                IsVirtual = isVirtual,
                Name = name,
                ManikinType = manikinType,
                IP = "127.0.0.1",
            };
            try
            {
                sim.Host = HostNameInfo.GetBonjourAndAliveDataName();
            }
            catch (System.Net.Sockets.SocketException)
            {
                sim.Host = "localhost";
            }

            sim.IsLocalSimEngine = true;
            return sim;
        }

        /// <summary>
        /// Applies only when the command line contains "EFMMode:" and the entry is still
        /// connectable, so an entry gets this comment at most once per call; only the four SimMom
        /// types stay connectable.
        /// </summary>
        private void filterForEFM_PM(Simulator sim)
        {
            if (Environment.CommandLine.Contains("EFMMode:") && sim.CanConnect)
            {
                // Only allow SimMom
                if (sim.ManikinType != ManikinNameEnum.SimMomGroup && sim.ManikinType != ManikinNameEnum.MamaAnne && sim.ManikinType != ManikinNameEnum.SimMomManualDelivery && sim.ManikinType != ManikinNameEnum.SimMomAutomaticDelivery)
                {
                    sim.CanConnect = false;
                    sim.Comments.Add(new SimulatorMessage(Texts.CanOnlyConnectToSimMom, string.Empty));
                }
            }
        }

        /// <summary>
        /// Finds the first local engine that has an IP, reading through the Simulators copy and so
        /// taking the lock; null-IP placeholders are skipped. An empty IP is set to loopback on the
        /// shared entry object.
        /// </summary>
        private Simulator GetLocalSimulator()
        {
            foreach (var sim in Simulators)
            {
                if (sim.IsLocalSimEngine && sim.IP != null)
                {
                    if (sim.IP == string.Empty)
                    {
                        sim.IP = "127.0.0.1";
                    }
                    return sim;
                }
            }
            return null;
        }

        /// <summary>
        /// How StartManikin should prepare a selected entry before connecting.
        /// </summary>
        public enum StartActionEnum
        {
            AlreadyStarted,
            StartSimPadLinkBox,
            SelectVirtual,
            StartVirtual,
        }


        /// <summary>
        /// Chooses the start action from the manikin type. SimMan3G-family and the listed linkbox
        /// types start a linkbox engine when they are linkbox entries and the application may start
        /// one. StandardizedPatient and TaskTrainer placeholders start a virtual engine directly,
        /// other placeholders lead to virtual selection, and every other case is AlreadyStarted.
        /// </summary>
        public StartActionEnum GetStartAction(Simulator simulator)
        {
            switch (simulator.ManikinType)
            {
                case ManikinNameEnum.SimMan3G:
                case ManikinNameEnum.SimMan3GTrauma:
                case ManikinNameEnum.SimMan3GMystic:
                case ManikinNameEnum.SimMan3GEssential:
                case ManikinNameEnum.SimMan3GEssentialBleeding:
                    if (simulator.IsSimPadLinkBox)
                    {
                        // Show flow to possibly select an instance of a virtual simulator
                        if (Tools.Tools.IsInstructorApplication || Tools.Tools.AllowStartingVirtualSimulator)
                        {
                            return StartActionEnum.StartSimPadLinkBox;
                        }
                    }
                    break;
                case ManikinNameEnum.SimMomGroup:
                case ManikinNameEnum.SimMomManualDelivery:
                case ManikinNameEnum.SimMomAutomaticDelivery:
                case ManikinNameEnum.MamaAnne:
                case ManikinNameEnum.SimJunior:
                case ManikinNameEnum.SimNewB:
                case ManikinNameEnum.SimManALS:
                case ManikinNameEnum.RASim:
                case ManikinNameEnum.RAAdvSkillTrainer:
                case ManikinNameEnum.SimBaby2:
                case ManikinNameEnum.SimNewB2:
                case ManikinNameEnum.P77:
                case ManikinNameEnum.SimJunior2:
                    if (simulator.IsSimPadLinkBox)
                    {
                        // Show flow to possibly select an instance of a virtual simulator
                        if (Tools.Tools.IsInstructorApplication || Tools.Tools.AllowStartingVirtualSimulator)
                        {
                            return StartActionEnum.StartSimPadLinkBox;
                        }
                    }
                    break;
                case ManikinNameEnum.StandardizedPatient:
                case ManikinNameEnum.TaskTrainer:
                    // Start sim in "generic/empty mode".
                    // When this is done it will follow protocol to tell instructor application we now want to run virtual SP or TT
                    if (simulator.IsLocalSimEngine && simulator.IP == null)
                    {
                        // Do not show flow to possibly select an instance of a virtual simulator
                        return StartActionEnum.StartVirtual;
                    }
                    break;
                default:
                    if (simulator.IsLocalSimEngine && simulator.IP == null)
                    {
                        return StartActionEnum.SelectVirtual;
                    }
                    break;
            }

            return StartActionEnum.AlreadyStarted;
        }

        /// <summary>
        /// Treats an open port on the loopback address, probed with a 300 ms timeout, as a running
        /// local engine.
        /// </summary>
        private static bool IsLocalServerRunning()
        {
            bool isOpen = NetworkTools.IsPortOpen(System.Net.IPAddress.Parse("127.0.0.1"), 15021, 300);
            Log.Info("Is local simulation engine running?: {0}", isOpen);
            return isOpen;
        }

        /// <summary>
        /// Start also calls this once directly, before the timer starts, so alive data is requested
        /// at once.
        /// </summary>
        private void RequestSimMan3GAlive(object sender, EventArgs eventArgs)
        {
            try
            {
                // Stops the timer while the request runs, so that slow requests do not pile up.
                // The finally block turns it back on unless discovery was stopped, even when the
                // request throws.
                _simman3GDetection.Enabled = false; // Do not risk overflowing

                ClientFacade.sGet().RequestAliveData();
            }
            catch (Exception ex)
            {
                Log.Info(ex, "RequestAliveData failed");
                // Swallow. It is just refreshing
            }
            finally
            {
                _simman3GDetection.Enabled = !_stopped;
            }
        }

        /// <summary>
        /// A null argument, which a failed engine start returns, leaves the list unchanged;
        /// otherwise the list holds only this entry until the next Update pass rebuilds it.
        /// </summary>
        private void SetOnlySimulator(Simulator simulator)
        {
            if (simulator != null)
            {
                lock (_simulators)
                {
                    _simulators.Clear();
                    _simulators.Add(simulator);
                }
            }
        }

        /// <summary>
        /// Loads version limits from application settings. Version.TryParse sets its result to null
        /// when parsing fails, so each missing or bad setting is replaced by 0.0, which
        /// CheckServerVersionAccess treats as unset. The simulator interface maximum instead falls
        /// back to the local protocol version, and WantedSimulatorSWVersion replaces the local
        /// application version only when it parses.
        /// </summary>
        internal void InitializeVersions()
        {
            Version.TryParse(ConfigurationManager.AppSettings["VS2LinkBoxProtocolVersion"], out _maximumAcceptedLinkboxInterfaceVersion);
            if (_maximumAcceptedLinkboxInterfaceVersion == null)
            {
                _maximumAcceptedLinkboxInterfaceVersion = new Version("0.0");
            }

            Version.TryParse(ConfigurationManager.AppSettings["VS2LinkBoxPlusSystemVersion"], out _minimumRequiredLinkboxPlusSwVersion);
            if (_minimumRequiredLinkboxPlusSwVersion == null)
            {
                _minimumRequiredLinkboxPlusSwVersion = new Version("0.0");
            }
            Version.TryParse(ConfigurationManager.AppSettings["VS2LinkBoxSystemVersion"], out _minimumRequiredLinkboxSwVersion);
            if (_minimumRequiredLinkboxSwVersion == null)
            {
                _minimumRequiredLinkboxSwVersion = new Version("0.0");
            }
            Version.TryParse(ConfigurationManager.AppSettings["VS2LinkBoxPlusSystemVersionCurrent"], out _currentLinkboxPlusSwVersion);
            if (_currentLinkboxPlusSwVersion == null)
            {
                _currentLinkboxPlusSwVersion = new Version("0.0");
            }
            Version.TryParse(ConfigurationManager.AppSettings["VS2LinkBoxSystemVersionCurrent"], out _currentLinkboxSwVersion);
            if (_currentLinkboxSwVersion == null)
            {
                _currentLinkboxSwVersion = new Version("0.0");
            }
            Version.TryParse(ConfigurationManager.AppSettings["MinimumRequiredSimulatorSWVersion"], out _minimumRequiredSimulatorSwVersion);
            if (_minimumRequiredSimulatorSwVersion == null)
            {
                _minimumRequiredSimulatorSwVersion = new Version("0.0");
            }
            Version.TryParse(ConfigurationManager.AppSettings["MaximumAcceptedSimulatorInterfaceVersion"], out _maximumAcceptedSimulatorInterfaceVersion);
            if (_maximumAcceptedSimulatorInterfaceVersion == null)
            {
                _maximumAcceptedSimulatorInterfaceVersion = _localProtocolVersion;
            }
            Version.TryParse(ConfigurationManager.AppSettings["WantedSimulatorSWVersion"], out Version wantedSimulatorSwVersion);
            if (wantedSimulatorSwVersion != null)
            {
                _localApplicationVersion = wantedSimulatorSwVersion;
            }            
        }

        /// <summary>
        /// Loads versions before any record is parsed and subscribes to Changed before Connect, so
        /// early mDNS changes trigger Update. It then requests alive data once, sets up BLE
        /// scanning on the first call, starts both timers and runs one Update on the calling
        /// thread.
        /// </summary>
        public void Start()
        {
            InitializeVersions();
            _stopped = false;
            _bonjourDetection.Changed += UpdateBonjour;
            LLEAPClient.ResetLocalWiFiAdapter();

            _bonjourDetection.Connect(null);

            RequestSimMan3GAlive(null, null);

            if (_bleManager == null)
            {
                try
                {
                    _bleManager = new BLEManager(str =>
                    {
                        Log.Info(str);
                    });
                    // Set filter
                    _bleManager.AddProductFilter(new List<BLEDevice.BluetoothProductID>
                    {
                        BLEDevice.BluetoothProductID.Lung,
                        BLEDevice.BluetoothProductID.ALSTrainer,
                        BLEDevice.BluetoothProductID.InfantLUCASSimulator,
                        BLEDevice.BluetoothProductID.LUCASTrainer,
                        BLEDevice.BluetoothProductID.NursingKidTrainer,
                        BLEDevice.BluetoothProductID.MCKidTrainer,
                        BLEDevice.BluetoothProductID.NursingBabyTrainer,
                        BLEDevice.BluetoothProductID.MyanistSimulator,
                        BLEDevice.BluetoothProductID.MyanistTrainer,
                        BLEDevice.BluetoothProductID.VitalSims,
                        BLEDevice.BluetoothProductID.SimulationUpgrade,
                        BLEDevice.BluetoothProductID.HeartMate,
                        BLEDevice.BluetoothProductID.Laryngectomy,
                        BLEDevice.BluetoothProductID.PreemieHaZelTrainer,
                        BLEDevice.BluetoothProductID.LeonardoSimulator,
                        BLEDevice.BluetoothProductID.OtoScopeTrainer,
                        BLEDevice.BluetoothProductID.LeonardoTrainer,
                        BLEDevice.BluetoothProductID.IrwinSimulator,
                    });

                    // Extra product IDs are scanned for only when discovery is not limited to
                    // LLEAP simulators, or in the patient monitor.
                    if (!OnlyFindLLEAPSimulators || Tools.Tools.IsPatientMonitor)
                    {
                        _bleManager.AddProductFilter(new List<BLEDevice.BluetoothProductID>
                        {
                            BLEDevice.BluetoothProductID.CurveTrainer,
                            BLEDevice.BluetoothProductID.DefaultBabyTrainer,
                            BLEDevice.BluetoothProductID.DefaultChildTrainer,
                            BLEDevice.BluetoothProductID.LargeAudultManikin,
                            BLEDevice.BluetoothProductID.MediumAdultManikin,
                            BLEDevice.BluetoothProductID.SmallAdultManikin,
                            BLEDevice.BluetoothProductID.VsiFirmwareUpdate,
                            BLEDevice.BluetoothProductID.Vs2HardwareDevice,
                            BLEDevice.BluetoothProductID.VsiChildManikin,
                            BLEDevice.BluetoothProductID.VsiBabyManikin,
                            BLEDevice.BluetoothProductID.LinkboxPlus,
                        });
                    }
                    // When BLEManager cannot be created or set up, the error is logged and
                    // discovery continues without BLE.
                    _bleManager.DeviceUpdated += BleManager_DeviceUpdated;
                }
                catch
                {
                    // BLE is not supported by WIN7. MUUUUUST log information so that problems can be solved
                    Log.Info("Bluetooth scanning disabled since this OS doesn't support it'");
                    // Swallow
                }
            }

            _simman3GDetection.Start();
            _updateTimer.Enabled = true;
            _updateTimer.Start();
            Update();
        }

        /// <summary>
        /// Keeps _bleDevices in step with the BLE manager; devices without a serial number are
        /// ignored. Added stores a new serial, Removed drops a known one, and NameChanged sets the
        /// manikin type of the first entry with that serial from the device's product ID. The list
        /// itself is rebuilt from _bleDevices on the next Update pass.
        /// </summary>
        private void BleManager_DeviceUpdated(BLEDevice device, BLEManager.BLEDeviceChangeEnum typeOfChange)
        {
            switch (typeOfChange)
            {
                case BLEManager.BLEDeviceChangeEnum.Added:
                case BLEManager.BLEDeviceChangeEnum.Removed:
                    if (string.IsNullOrEmpty(device.SerialNumber))
                        break;
                    bool alreadyAdded = false;
                    lock (_simulators)
                    {
                        foreach (var d in _bleDevices)
                        {
                            if (d.SerialNumber == device.SerialNumber)
                            {
                                alreadyAdded = true;
                                break;
                            }
                        }

                        if (!alreadyAdded && typeOfChange == BLEManager.BLEDeviceChangeEnum.Added)
                        {
                            _bleDevices.Add(device);
                            // This break leaves the switch case; the lock is released on the way
                            // out.
                            break;
                        }

                        if (alreadyAdded && typeOfChange == BLEManager.BLEDeviceChangeEnum.Removed)
                        {
                            _bleDevices.Remove(device);
                        }
                    }
                    break;
                case BLEManager.BLEDeviceChangeEnum.NameChanged:
                    if (string.IsNullOrEmpty(device.SerialNumber))
                        break;
                    lock (_simulators)
                    {
                        foreach (var sim in _simulators)
                        {
                            if (sim.Serial == device.SerialNumber)
                            {
                                sim.ManikinType = Tools.Tools.GetManikinTypeFromBLEProductID(device.ProductID);
                                break;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// mDNS-only discovery: no version loading, alive data or BLE, and Update skips every other
        /// source while _bonjourDetectionOnly is set. Version limits keep whatever values they
        /// already hold.
        /// </summary>
        private void StartBonjourOnly()
        {
            _bonjourDetectionOnly = true;
            _stopped = false;
            _bonjourDetection.Changed += UpdateBonjour;
            LLEAPClient.ResetLocalWiFiAdapter();

            _bonjourDetection.Connect(null);
            
            _updateTimer.Enabled = true;
            _updateTimer.Start();
            Update();
        }

        /// <summary>
        /// Starts the local engine executable with the given arguments after closing any running
        /// instance, then polls the engine every 300 ms or so for up to MaxWaitForServerStartupMsec
        /// (45 s), blocking the caller. It returns a local entry on success and null when the file
        /// is missing, the old process cannot be stopped, the wait times out or the launch throws.
        /// </summary>
        private static Simulator StartLocalSimulationEngine(string arguments, bool isVirtual, ManikinNameEnum manikinType, string name)
        {
            string simServerDir = Tools.Tools.getServerAppDirectory();
            string simServerExe = Path.Combine(simServerDir, "ri_app.exe");

            if (!File.Exists(simServerExe))
            {
                Log.Info("Unable to find simulation engine executable at '{0}'", simServerExe);
                return null;
            }

            StopLocalServer();
            if (Process.GetProcessesByName(SIM_SERVER_NAME).Length != 0)
            {
                Log.Error("Unable to stop local simulation server, please try again.");
                return null;
            }

            try
            {
                var processInfo = new ProcessStartInfo(simServerExe)
                {
                    // Must have workdir or server will not startup
                    WorkingDirectory = simServerDir,
                };

                // The check is case-sensitive; the working directory then becomes the parent
                // folder.
                if (simServerDir.Contains("debug"))
                {
                    // Skip the debug directory since debug resides in it
                    processInfo.WorkingDirectory = Path.GetDirectoryName(simServerDir);
                }

                processInfo.Arguments = arguments;

                Log.Info("Starting local simulation engine with arguments: {0}", arguments);
                // Disposing the Process object releases only the handle; the started engine keeps
                // running.
                Process.Start(processInfo)?.Dispose();

                var sw = new Stopwatch();
                sw.Start();
                while (sw.ElapsedMilliseconds < MaxWaitForServerStartupMsec)
                {
                    Thread.Yield();
                    Thread.Sleep(300);

                    if (IsLocalServerRunning())
                    {
                        Log.Info("Starting local simulation engine succeeded");

                        return CreateLocalVirtualSimulator(manikinType, isVirtual, name);
                    }
                }

                Log.Error("Starting local simulation engine failed due to timeout, please try again.");
                return null;
            }
            catch (Exception ex)
            {
                Log.Info(ex.ToString());

                Log.Error("Failed to launch local simulation engine, please try again.");
                return null;
            }
        }

        /// <summary>
        /// In the patient monitor the entry is returned unchanged. Otherwise the action may start a
        /// linkbox or virtual engine locally and return the resulting local entry, which is null
        /// when no engine was found; AlreadyStarted returns the given entry, and any other action
        /// throws. The client's local address is set to Any on every non-monitor path.
        /// </summary>
        public Simulator StartManikin(Simulator simulator, StartActionEnum startAction, VirtualSimulator virtualSimulator)
        {
            if (Tools.Tools.IsPatientMonitor)
            {
                return simulator;
            }
            else
            {
                var localSimulator = simulator; // Set default to what user wants to connect to

                if (startAction == StartActionEnum.StartSimPadLinkBox)
                {
                    var hostName = HostNameInfo.GetBonjourAndAliveDataName();
                    var startedByMe = simulator.SimulationMaster.ToLowerInvariant() == hostName.ToLowerInvariant();
                    
                    // A linkbox session claimed by another host starts nothing, and the given
                    // entry is returned.
                    if (simulator.IsSimPadLinkBox && (startedByMe || simulator.SimulationMaster.Length == 0))
                    {
                        StartVs2LinkBoxSimulationEngine(simulator);
                        localSimulator = GetLocalSimulator();
                        
                        if (simulator.ManualItem)
                        {
                            DaltaRix.Startup.SelectSimulatorAdvViewModel.SaveRecentSimulator(simulator, false);
                        }
                    }
                }
                else if (startAction == StartActionEnum.StartVirtual)
                {
                    StartVirtualSimulationEngine(simulator.ManikinType, virtualSimulator);
                    localSimulator = GetLocalSimulator();
                }
                else if (startAction != StartActionEnum.AlreadyStarted)
                {
                    throw new ApplicationException("SimulatorDiscovery.StartManikin cannot execute: " + startAction);
                }
                
                ClientFacade.sGet().SetLocalAddress(System.Net.IPAddress.Any);

                return localSimulator;
            }
        }

        /// <summary>
        /// For the patient monitor, runs a temporary mDNS-only discovery for about one second. If
        /// any entry has the same IP, the current entry is kept. Otherwise the last entry with the
        /// same name and type, where either side is connected directly to a linkbox, is returned in
        /// its place.
        /// </summary>
        public static Simulator CheckIfSwitchLinkboxSeForPM(Simulator currentSim)
        {
            if (!Tools.Tools.IsPatientMonitor)
            {
                return currentSim;
            }
            else
            {
                // Search again to find the Sim that is already started on LB and not yet on LB SE whose IP address is unknown yet
                var discovery = new SimulatorDiscoveryManager(true);
                discovery.StartBonjourOnly();
                Thread.Sleep(1000);
                var returnIndex = 0;
                var foundAlternative = -1;
                var simulators = discovery.Simulators;
                foreach (Simulator s in simulators)
                {
                    if (s.IP == currentSim.IP) // They are the same
                    {
                        discovery.StopBonjourOnly();
                        return currentSim; // No changes
                    }
                    else if (s.Name == currentSim.Name && s.ManikinType == currentSim.ManikinType)
                    {
                        if (s.IsConnectedDirectlyToSimPadLinkBox || currentSim.IsConnectedDirectlyToSimPadLinkBox)
                            foundAlternative = returnIndex;
                    }
                    returnIndex++;
                }
                discovery.StopBonjourOnly();
                if (foundAlternative > -1)
                {
                    return simulators[foundAlternative];
                }
            }
            
            return currentSim;
        }

        /// <summary>
        /// The command line for the virtual engine comes from the manikin type and the chosen
        /// virtual simulator; a successful start replaces the list with the local entry.
        /// </summary>
        private void StartVirtualSimulationEngine(ManikinNameEnum type, VirtualSimulator virtualSimulator)
        {
            var arguments = Tools.Tools.GetVirtualManikinTypeCommandLine(type, virtualSimulator);

            SetOnlySimulator(StartLocalSimulationEngine(arguments, true, type, VirtualName));
        }

        private void StartVs2LinkBoxSimulationEngine(Simulator simulator)
        {
            // The name is announced on the network; keep it from breaking out of its quoted argument
            var safeName = (simulator.Name ?? string.Empty).Replace("\"", string.Empty).TrimEnd('\\');
            var arguments = "manikinmode:" + simulator.ManikinType.ToString();
            arguments += " \"Vs2Name:" + safeName + "\"";
            arguments += " Vs2PrimaryIP:" + simulator.IP;
            if (simulator.IPLocations.Count > 1)
            {
                // Deduct primary IP from all IP LIST
                var ipList = simulator.IPList.Replace(simulator.IP + ",", "").Replace("," + simulator.IP, "");
                arguments += " Vs2AltIPs:" + ipList;
            }

            SetOnlySimulator(StartLocalSimulationEngine(arguments, false, simulator.ManikinType, simulator.Name));
        }

        /// <summary>
        /// Stops all discovery. _stopped is set under the list lock, so a pass already running
        /// finishes and then does not restart the timer. Setting the cursor can throw off the UI
        /// thread, so both cursor changes are wrapped.
        /// </summary>
        public void Stop()
        {
            // Try making cursor wait from discovery manager perspective
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }
            catch
            {
                // Swallow
            }

            lock (_simulators)
            {
                _stopped = true;
                _updateTimer.Enabled = false;
            }
            _simman3GDetection.Enabled = false;
            _bonjourDetection.Changed -= UpdateBonjour;
            _bonjourDetection.Disconnect();
            if (_bleManager != null)
            {
                try
                {
                    _bleManager.Dispose();
                }
                catch (Exception ex)
                {
                   Log.Info($"Error disposing BLE manager: {ex}");
                    // Swallow
                }
                _bleManager = null;
            }

            // Drops the alive-data jobs this manager's requests set up in the client facade.
            ClientFacade.sGet().RemoveServerAliveJobs();

            try
            {
                Mouse.OverrideCursor = null;
            }
            catch
            {
                // Swallow
            }
        }
        /// <summary>
        /// Undoes StartBonjourOnly: stops updates and mDNS browsing and clears the mDNS-only mode;
        /// the alive-data timer and BLE are left as they are.
        /// </summary>
        public void StopBonjourOnly()
        {
            lock (_simulators)
            {
                _stopped = true;
                _updateTimer.Enabled = false;
            }
            _bonjourDetection.Changed -= UpdateBonjour;
            _bonjourDetection.Disconnect();
            _bonjourDetectionOnly = false;
        }
        /// <summary>
        /// Asks the first running engine process to close its main window, waits in 200 ms steps
        /// while any instance remains, for up to about 10 s, then tries to kill it. When
        /// CloseMainWindow returns false the wait is skipped and the kill is tried straight away.
        /// </summary>
        private static void StopLocalServer()
        {
            var localProcesses = Process.GetProcessesByName(SIM_SERVER_NAME);
            if (localProcesses.Length >= 1)
            {
                Log.Info("Local ri_app running, try to close it down");
                bool sent;
                using (var localServer = localProcesses[0])
                {
                    sent = localServer.CloseMainWindow();
                }

                var start = DateTime.Now;
                while (sent && Process.GetProcessesByName(SIM_SERVER_NAME).Length != 0 && (DateTime.Now - start).Seconds < 10)
                {
                    Thread.Sleep(200);
                }

                if (Process.GetProcessesByName(SIM_SERVER_NAME).Length != 0)
                {
                    Log.Info("Local ri_app _still_ running, try to kill it");
                    if (!Tools.Tools.TryKillLocalServer(SIM_SERVER_NAME))
                    {
                        Log.Info("Failed to kill process ri_app");
                    }
                }
            }

        }

        /// <summary>
        /// Cuts the name just before the first matching service type, with the -1 dropping the
        /// separating dot; for example "Sim A._simbridge._tcp.local." becomes "Sim A". Names
        /// without one of these four types come back unchanged.
        /// </summary>
        private static string StripMdnsServiceName(string name)
        {
            if (name.Contains(SimBridgeMdnsServiceName))
            {
                return name.Substring(0, name.IndexOf(SimBridgeMdnsServiceName, StringComparison.Ordinal) - 1);
            }

            if (name.Contains(SimMonitorMdnsServiceName))
            {
                return name.Substring(0, name.IndexOf(SimMonitorMdnsServiceName, StringComparison.Ordinal) - 1);
            }

            if (name.Contains(SimEngineMdnsServiceName))
            {
                return name.Substring(0, name.IndexOf(SimEngineMdnsServiceName, StringComparison.Ordinal) - 1);
            }

            if (name.Contains(LLEAPMdnsServiceName))
            {
                return name.Substring(0, name.IndexOf(LLEAPMdnsServiceName, StringComparison.Ordinal) - 1);
            }

            return name;
        }

        /// <summary>
        /// Rebuilds the whole list under the lock. The list and name map are cleared and filled in
        /// a fixed order: mDNS engines, mDNS linkboxes, then (unless mDNS-only) alive data, BLE and
        /// virtual placeholders, so the source that claims a name first wins. Addresses added by
        /// hand to earlier entries are copied onto the matching new ones.
        /// </summary>
        private void Update()
        {
            // Default to current UI culture
            Tools.Tools.UpdateUICulture();

            lock (_simulators)
            {
                // The update timer does not repeat (AutoReset is false). It is stopped while the
                // list is rebuilt and restarted in finally unless discovery was stopped, so an
                // update can never overlap another, and a failed pass still schedules the next one
                // about 2 s later.
                _updateTimer.Enabled = false;
                try
                {
                    var oldList = new List<Simulator>(_simulators);
                    _simulators.Clear();
                    // Walks backwards so RemoveAt does not shift unvisited items.
                    for (var i = _lleapClients.Count - 1; i >= 0; i--)
                    {
                        if (_lleapClients[i].ConsiderDisappeared())
                        {
                            _lleapClients.RemoveAt(i);
                        }
                    }
                    _nameToServerMap.Clear();
                    _isLocalSimulatorRunning = false;

                    AddBonjourServers();
                    if (!_bonjourDetectionOnly)
                    {
                        AddSimMan3GServers();
                        AddBLESimulators();
                        AddVirtualSimulator(); // unknown manikin, receing ts server versions
                        AddVirtualSimulator(ManikinNameEnum.StandardizedPatient); // standardized patient model
                        AddVirtualSimulator(ManikinNameEnum.TaskTrainer); // task trainer model
                    }

                    // Copy over IP-addresses that are manually added
                    foreach (var sim in _simulators)
                    {
                        foreach (var oldSim in oldList)
                        {
                            if (sim.ReferringToSame(oldSim))
                            {
                                // They need to know about each other hence we distribute manually added ip's
                                sim.CopyAddresses(oldSim);
                            }
                        }
                    }

                    oldList.Clear();
                }
                catch (Exception ex)
                {
                    Log.Info(ex, "Simulator discovery update failed");
                }
                finally
                {
                    RaiseSimulatorChanged();
                    if (!_stopped)
                    {
                        _updateTimer.Enabled = true;
                        _updateTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Handler for the browser's Changed event; it runs a full pass on the raising thread, and
        /// the lock in Update keeps it from overlapping a timer pass.
        /// </summary>
        private void UpdateBonjour()
        {
            Update();
        }

        /// <summary>
        /// Runs a throwaway discovery and returns its list. Start ends with an Update whose finally
        /// raises SimulatorsChanged, so the counter is at least 1 when the loop first checks it and
        /// the list returned is the one from that first pass.
        /// </summary>
        private static List<Simulator> GetSimulators(int timeoutMs)
        {
            long updateCounter = 0;
            // New instance
            
            var discovery = new SimulatorDiscoveryManager();
            
            var sw = new Stopwatch();
            discovery.SimulatorsChanged += () =>
            {
                Interlocked.Add(ref updateCounter, 1);
            };
            sw.Start();
            discovery.Start();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                if (Interlocked.Read(ref updateCounter) > 0)
                {
                    break;
                }
                Thread.Sleep(100);
            }
            discovery.Stop();
            return discovery.Simulators;
        }

        /// <summary>
        /// Runs on a thread-pool thread and repeats full discovery rounds until no non-virtual
        /// entry of the requested linkbox kind matches by IP, name, host or IP list, returning
        /// true, or until timeoutMs passes, returning false. Between rounds it sleeps timeoutMs/10,
        /// for example 1000 ms for a 10000 ms timeout, and each round gets the whole timeout as
        /// well.
        /// </summary>
        public static async Task<bool> WaitForServerToDisappearAsync(
            string ipOrName,
            bool isLinkbox,
            int timeoutMs)
        {
            return await Task.Run(() =>
            {
                Log.Info($"Waiting for server with IP or name '{ipOrName}' to disappear, timeout {timeoutMs} ms");
                var sw = new Stopwatch();
                try
                {
                    sw.Start();
                    // While not timed out
                    while (sw.ElapsedMilliseconds < timeoutMs)
                    {
                        if (!GetSimulators(timeoutMs)
                            .Any(s => !s.IsVirtual && s.IsSimPadLinkBox == isLinkbox && 
                            (s.IP == ipOrName || s.Name == ipOrName || s.Host == ipOrName || (s.IPList?.Contains(ipOrName) ?? false)))
                        )
                        {
                            Log.Info($"Server with IP or name '{ipOrName}' disappeared after {sw.ElapsedMilliseconds} ms");
                            return true;
                        }

                        Thread.Sleep(timeoutMs/10);
                    }
                }
                catch (Exception ex)
                {
                    Log.Info(ex, "Failed to start simulator discovery for WaitForServerToDisappear");
                    return false;
                }

                Log.Info($"WaitForServerToDisappearAsync timed out");
                return false;
            });

        }
                
        /// <summary>
        /// How old, in milliseconds, alive data may be and still produce an entry.
        /// </summary>
        private const int SimMan3GServerAliveObsolescence = 5000;
        /// <summary>
        /// Longest time, in milliseconds, StartLocalSimulationEngine waits for the new engine to
        /// answer.
        /// </summary>
        private const int MaxWaitForServerStartupMsec = 45000;
        
        /// <summary>
        /// Result of CheckServerVersionAccess: Major blocks the connection, Minor only warns, None
        /// means no difference or no check applied.
        /// </summary>
        internal enum VersionDifference
        {
            Major,
            Minor,
            None
        }

    }
}
