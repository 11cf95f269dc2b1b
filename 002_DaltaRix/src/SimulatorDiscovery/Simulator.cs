/*
 * Describes one discovered or manually entered simulator and turns its identity, addresses,
 * versions and license state into list-item text, images, ordering and connection endpoints.
 * Discovery fills an instance through CopyFrom from an mDNS record, CopyAddresses merges later
 * sightings, and RequestSimulatorInformation queries the simulator's meta API and then recomputes
 * CanConnect. GetWCFSapsServiceUri picks an address, by DNS, by parsing IP or by pinging
 * IPLocations, and formats the service URI from it. The ping step also rewrites IP, InterfaceIndex
 * and PingFailed, which SubTitle and the other display getters read later. Display getters such as
 * Title, SubTitle and Tip are computed on every read, and OnUpdated raises the change
 * notifications that make bound views read them again.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using DaltaRix.SimulatorDiscovery.SimulatorMeta;
using DaltaRix.Tools;
using LLEAPGattClient;
using Lleap.Ui.Base.Bases;
using Lleap.Ui.Base.Tools;
using MDNSServices;
using NetDataLib;
using NetworkInterfaceType = System.Net.NetworkInformation.NetworkInterfaceType;
using UnifiedTranslation;

namespace DaltaRix.SimulatorDiscovery
{
    /// <summary>
    /// Equality, identity matching and ordering are separate here: Equals compares displayed
    /// fields, ReferringToSame decides whether two records describe the same device, and CompareTo
    /// orders the list.
    /// </summary>
    public class Simulator : PropertyChangedBase, IEquatable<Simulator>, IComparable<Simulator>
    {
        /// <summary>
        /// The {0} placeholder takes an IP address or resolved host address; this HTTP form is used
        /// only for a link box when running as the patient monitor.
        /// </summary>
        private const string HttpServiceFormat = @"http://{0}:15020/SapsServices/ManikinService/Binary";
        /// <summary>
        /// The net.tcp form used in every other case, on the neighbouring port.
        /// </summary>
        private const string NetTcpServiceFormat = @"net.tcp://{0}:15021/SapsServices/ManikinService/Binary";
        /// <summary>
        /// Written by PingToFindBestIP after each ping round; SubTitle reads it to suggest network
        /// configuration for a Bluetooth-found link box.
        /// </summary>
        public bool PingFailed;
        public static SimulatorConnectionResult ConnectionResult { get; set; }
        /// <summary>
        /// Any type whose lowercased enum name contains the lowercased SimMan3G name counts as the
        /// RI family: SimMan3GTrauma gives RiApp, while SimJunior gives McbApp. UnknownManikin is
        /// checked first, so it never falls into the McbApp case.
        /// </summary>
        public UsedServer UsedServer
        {
            get
            {
                if (ManikinType == ManikinNameEnum.UnknownManikin)
                {
                    return UsedServer.Unkonwn;
                }

                string simMan3gFamilyName = ManikinNameEnum.SimMan3G.ToString().ToLower();
                string manikinName = ManikinType.ToString().ToLower();
                var simMan3gFamilies = Enum.GetNames(typeof (ManikinNameEnum)).Select(x => x.ToLower()).Where(x => x.Contains(simMan3gFamilyName));
                if (!simMan3gFamilies.Contains(manikinName))
                {
                    return UsedServer.McbApp;
                }
                else
                {
                    return UsedServer.RiApp;
                }
            }
        }
        /// <summary>
        /// -1 means no explicit position; CompareTo puts items with a set SortOrder ahead of those
        /// without.
        /// </summary>
        public int SortOrder=-1; 
        /// <summary>
        /// The defaults keep later code free of null checks: Comments and IPLocations start as
        /// empty lists, and SimulationMaster starts empty because SubTitle reads its Length.
        /// LastPhysicalCheck at tick zero keeps the recent-check star off Title.
        /// </summary>
        public Simulator()
		{
            ManikinType = ManikinNameEnum.UnknownManikin;
            DetectionSource = DetectionSourceEnum.MDNS;
			IP = "";
			IsVirtual = false;
			ManualItem = false;
			CanConnect = true;
			CanClick = true;
			IsSimPadLinkBox = false;
            BLE_Device = null;
			LastPhysicalCheck = new DateTime(0);
			Comments = new List<SimulatorMessage>();
			PatientMonitorAlreadConnected = false;
			SimMonitorServiceRunning = false;
			NoLicense = false;
			SimulatorVersionIsNewer = false;
			SimulationMaster = "";
			InterfaceIndex = -1;
            IPLocations = new List<MDNSServiceItemLocation>();
		}

        /// <summary>
        /// Inverse of ToXmlString; properties marked XmlIgnore, such as IPLocations and BLE_Device,
        /// are not restored and keep their constructor values.
        /// </summary>
        public static Simulator CreateFromXmlString(string simulatorString)
        {
            return Tools.Tools.FromXml<Simulator>(simulatorString);
        }

        public string ToXmlString()
        {
            return Tools.Tools.ToXml(this);
        }

        /// <summary>
        /// Takes the address list from an mDNS record as a new list. The first location sets IP and
        /// InterfaceIndex. If the record has no addresses, IP and InterfaceIndex keep their earlier
        /// values, but IPList becomes empty.
        /// </summary>
        internal void CopyFrom(MDNSServiceItem item)
        {
            MDNSFullName = item.FullName;
            IPLocations = new List<MDNSServiceItemLocation>(item.Addresses);
            // Just use first one for now
            foreach (var loc in IPLocations)
            {
                IP = loc.IPAddress.ToString();
                InterfaceIndex = loc.InterfaceIndex;
                break;
            }
            // Add one-line string with multiple addresses
            IPList = string.Join("," ,IPLocations.Select(x => x.ToString()).ToArray());
        }

        /// <summary>
        /// Merges another sighting of the same simulator into this one. Each address of the other
        /// record is added only if no known location has the same address text and it was observed
        /// less than 15 seconds ago. An address last seen 20 seconds ago is therefore dropped even
        /// when it is new.
        /// </summary>
        internal void CopyAddresses(Simulator other)
        {
            List<MDNSServiceItemLocation> newAddresses = new List<MDNSServiceItemLocation>();
            // Only add recently observed addresses that are not known yet
            foreach (var otherLoc in other.IPLocations)
            {
                bool isKnown = false;
                foreach (var loc in IPLocations)
                {
                    if (otherLoc.IPAddress.ToString() == loc.IPAddress.ToString())
                    {
                        isKnown = true;
                        break;
                    }
                }
                if (!isKnown)
                {
                    if ((DateTime.Now - otherLoc.LastObserved).TotalSeconds < 15)
                    {
                        newAddresses.Add(otherLoc);
                    }
                }
            }

            // Update with list of recent addresses
            if (newAddresses.Count > 0)
            {
                // New addresses go to the end, so IP stays on the current first location unless
                // the list was empty before.
                IPLocations.AddRange(newAddresses);
                // Just use first one for now
                foreach (var loc in IPLocations)
                {
                    IP = loc.IPAddress.ToString();
                    InterfaceIndex = loc.InterfaceIndex;
                    break;
                }
                // Add one-line string with multiple addresses
                IPList = string.Join(",", IPLocations.Select(x => x.ToString()).ToArray());
            }
        }

        /// <summary>
        /// Decides whether two records are the same physical device, which is looser than Equals.
        /// The manikin types must match, and then a match on Serial, on Host (ignoring case) or on
        /// IP is enough. An empty value on this side never matches, so two records without serial,
        /// host and IP are never the same.
        /// </summary>
        public bool ReferringToSame(Simulator other)
        {
            if (other == null)
            {
                return false;
            }

            if (ManikinType != other.ManikinType)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(Serial) && Serial.Equals(other.Serial))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(Host) && Host.Equals(other.Host, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(IP) && IP.Equals(other.IP))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the fields that affect how the item looks, so a false result means the entry
        /// has changed. MDNSFullName, Comments, license flags and IPLocations are not part of the
        /// comparison.
        /// </summary>
        public bool Equals(Simulator other)
        {
            if (other == null)
            {
                return false;
            }

            return Name == other.Name &&
                Serial == other.Serial &&
                CanConnect == other.CanConnect &&
                Host == other.Host &&
                IsVirtual == other.IsVirtual &&
                ManualItem == other.ManualItem &&
                Title == other.Title &&
                SubTitle == other.SubTitle &&
                IP == other.IP &&
                IPList == other.IPList &&
                IsLocalSimEngine == other.IsLocalSimEngine &&
                IsSimPadLinkBox == other.IsSimPadLinkBox &&
                this.ManikinType == other.ManikinType &&
                this.ScenarioDescription == other.ScenarioDescription &&
                IsConnectedDirectlyToSimPadLinkBox == other.IsConnectedDirectlyToSimPadLinkBox &&
                ProtocolVersion == other.ProtocolVersion &&
                ApplicationVersion == other.ApplicationVersion &&
                InterfaceIndex == other.InterfaceIndex;
        }

        /// <summary>
        /// Only 1 through 999 count as valid, so the -1 used for direct-IP entries and the
        /// constructor default are rejected.
        /// </summary>
        public static bool IsValidInterfaceIndex(int interfaceIndex)
        {
            if (interfaceIndex > 0 && interfaceIndex < 1000)
            {
                return true;
            }
            return false;
        }
        #region Storable Properties

        // Propietary Id of Simulator
        public string MDNSFullName { get; set; }

        public string Serial { get; set; }

        // For direct-IP addresses it is -1; in this case must rely on "IsValidInterfaceIndex()"
        public int InterfaceIndex { get; set; }

        // Can we connect via the winforms-client or not
        public bool CanClick { get; set; }
        // Can we connect, specifically, does it represent a running Simulator app and is it not connected already
        public bool CanConnect { get; set; }

		/// <summary>
		/// All four conditions must hold. In the patient monitor, a link box also needs its monitor
		/// service running, or must be a manual entry. In the instructor application, a link box
		/// also needs CanConnect. Any major or minor version difference blocks auto-connect, even
		/// when CanConnect is true.
		/// </summary>
		public bool CanAutoConnect
		{
            get
            {
                bool allowPatientMonitor = !Tools.Tools.IsPatientMonitor || 
                                           !IsSimPadLinkBox || 
                                           SimMonitorServiceRunning || 
                                           ManualItem;
                bool allowInstructor = !Tools.Tools.IsInstructorApplication || 
                                       !IsSimPadLinkBox || 
                                       CanConnect;

                return allowPatientMonitor && allowInstructor && CanConnect && 
                       !VersionDiffersByMajor && !VersionDiffersByMinor;
            }
        }

        public string Name { get; set; }

		public string Host { get; set; }

		// Special
		public bool IsVirtual { get; set; }
		public bool ManualItem { get; set; }
		public bool ManualItemWithName { get; set; }
		public bool ManualItemIsIP { get; set; }
		public DateTime LastPhysicalCheck { get; set; }
		public bool PatientMonitorAlreadConnected { get; set; }
		public bool SimMonitorServiceRunning { get; set; }
		public bool NoLicense { get; set; }
		public bool BasicLicense { get; set; }
        public string ScenarioDescription { get; set; }
        public string SimulationMaster { get; set; }
		public bool SimulatorVersionIsNewer { get; set; }
		public bool IsLinkboxPlusDevice { get; set; }
        public bool IsRealManikin { get; set; }

        [XmlIgnore]
        public BLEDevice BLE_Device { get; set; }

        #endregion

		// Should not be stored
		public int TypeDescriptionMaxWidth
		{
			get
			{
				return HasImage ? 100 : 150;
			}
		}

        /// <summary>
        /// Only StandardizedPatient and UnknownManikin are translated into the current UI culture;
        /// every other type is looked up with the "en" culture, so product names stay in English.
        /// The key is "ManikinNameEnum_" followed by the enum name.
        /// </summary>
        public static string GetManikinDisplayName(ManikinNameEnum manikinType)
        {
            if (manikinType == ManikinNameEnum.StandardizedPatient || manikinType == ManikinNameEnum.UnknownManikin)
            {
                return Translator.TranslatePresentation("ManikinNameEnum_" + manikinType.ToString(), Thread.CurrentThread.CurrentUICulture);
            }

            return Translator.TranslatePresentation("ManikinNameEnum_" + manikinType.ToString(), new System.Globalization.CultureInfo("en"));
        }

        public string TypeDescription
        {
            get
            {
                var typeDescription = "";

                // A record whose host is the local Bonjour/alive data name and which has no IP
                // gets no type text.
                if (HostNameInfo.GetBonjourAndAliveDataName().Equals(Host, StringComparison.InvariantCultureIgnoreCase) && IP == null)
                {
                    typeDescription = "";    // so that we can create a retro-web-simulator entry
                }
                else if (ManikinType == ManikinNameEnum.UnknownManikin)
                {
                    // A manual entry whose type is still unknown shows nothing instead of the
                    // no-manikin text.
                    typeDescription = ManualItem ? "" : DaltaRix.Resources.Texts.TypeDescription_NoManikinConnected;
                }
                else
                {
                    typeDescription = GetManikinDisplayName(ManikinType);
                }
                return typeDescription;
            }
        }
		/// <summary>
		/// Builds the tooltip: the title, the type in parentheses, then any comment messages, the
		/// version, the address list and, for manual entries, host and IP. If anything in the try
		/// block throws, for example new Version on a malformed version string, the error is logged
		/// and only the first line is returned.
		/// </summary>
		public string Tip
		{
			get
			{
				var typeDescription = TypeDescription;
				var tip = Title + (string.IsNullOrEmpty(typeDescription) ? "" : " (" + typeDescription + ")");
			    try
			    {
			        // Reading Tip has a side effect: a version string starting with "Debug" is
			        // replaced in ApplicationVersion itself by a fixed version, so it can be
			        // parsed and later reads see that value.
			        if (ApplicationVersion != null && ApplicationVersion.StartsWith("Debug"))
			        {
			            ApplicationVersion = "1.8.0.28000";
			        }
			        // ApplicationVersion takes priority and ProtocolVersion is the fallback; with
			        // neither set, the version line is left out.
			        var version = ApplicationVersion == null ? (ProtocolVersion == null ? null : new Version(ProtocolVersion)) : new Version(ApplicationVersion);
			        var comments = GetToolTipComments();
			        var commentExtra =
			            (version != null ? Resources.Texts.Title_SimulatorVersion + ": " + version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision + " \n" : "") +
			            (IPList != null ? "IP: " + IPList : "");
			        if (ManualItem)
			        {
			            if (!string.IsNullOrEmpty(Host))
			            {
			                commentExtra += Resources.Texts.HostTitleColon + Host + "\n";
			            }
			            if (!string.IsNullOrEmpty(IP))
			            {
			                commentExtra += Resources.Texts.IPTitleColon + IP + "\n";
			            }
			            // Drops the trailing newline added by the manual host or IP line, so the
			            // tooltip does not end with an empty line.
			            if (commentExtra.EndsWith("\n"))
			            {
			                commentExtra = commentExtra.Substring(0, commentExtra.Length - "\n".Length);
			            }
			        }
			        // Comment messages come first and the version/address text follows on a new
			        // line; with no messages, only the version/address text is used.
			        if (comments.Length > 0)
			        {
			            if (commentExtra.Length > 0)
			            {
			                comments = comments + "\n" + commentExtra;
			            }
			        }
			        else
			        {
			            comments = commentExtra;
			        }
			        var tipWithComments = tip + "\n" + comments;
			        return tipWithComments;
			    }
			    catch (Exception e)
			    {
			        Tools.Log.Error("Tip: " + e.Message);
			    }
			    return tip;
			}
		}

        /// <summary>
        /// Joins one line per message, using its ToolTip text unless that is empty, in which case
        /// the Message text is used. A null or empty list gives an empty string.
        /// </summary>
        private string GetToolTipComments()
        {
            var result = string.Empty;

            if (Comments != null && 0<Comments.Count)
            {
                result = String.Join("\n", Comments.Select(s => s.ToolTip != String.Empty ? s.ToolTip : s.Message).ToList());
            }
            return result;
        }

        /// <summary>
        /// Not serialized, so after a round trip through XML the list is the constructor's empty
        /// list until discovery fills it again.
        /// </summary>
        [XmlIgnore]
        public List<MDNSServiceItemLocation> IPLocations { get; set; }
        public string IP { get; set; }
        public string IPList { get; set; }
        public bool VersionDiffersByMajor { get; set; }
        public bool VersionDiffersByMinor { get; set; }

        /// <summary>
        /// The branches are tried in order: a local engine with unknown type shows the
        /// local-computer text; an unstarted local virtual engine shows the type name for
        /// standardized patient or task trainer and the start text otherwise; remaining local
        /// standardized patients and task trainers show the local-computer text; everything else
        /// shows Name.
        /// </summary>
        public string Title
        {
            get
            {
            	string title = "";
            	// UtcNow is compared with LastPhysicalCheck, so the star appears only if that
            	// value is in UTC and less than 8 seconds old.
            	if ((DateTime.Now.ToUniversalTime() - LastPhysicalCheck) < new System.TimeSpan(0, 0, 8))
            	{
            		title += "* ";
            	}
                if (IsVirtual && ManikinType == ManikinNameEnum.UnknownManikin && IsLocalSimEngine)
                {
                    title += Resources.Texts.Title_LocalComputer;
                }
                else if (IsVirtual && IP == null && IsLocalSimEngine)
                {
                    if (ManikinType == ManikinNameEnum.StandardizedPatient)
                    {
                        title += GetManikinDisplayName(ManikinType);
                    }
                    else if (ManikinType == ManikinNameEnum.TaskTrainer)
                    {
                        title += GetManikinDisplayName(ManikinType);
                    }
                    else
                    {
                    title += DaltaRix.Resources.Texts.Simulator_Start;
                    }
                }
                else if (ManikinType == ManikinNameEnum.StandardizedPatient && IsLocalSimEngine)
                {
                    title += Resources.Texts.Title_LocalComputer;
                }
                else if (ManikinType == ManikinNameEnum.TaskTrainer && IsLocalSimEngine)
                {
                    title += Resources.Texts.Title_LocalComputer;
                }
                else
                {
                    title += Name;
                }
                return title;
            }
        }

        /// <summary>
        /// Title, Comments and SubTitle are computed or changed elsewhere without their own
        /// notifications; callers raise them here after an update. Tip, TypeDescription and
        /// ImageSource are not notified.
        /// </summary>
        public void OnUpdated()
        {
            NotifyPropertyChanged(() => Title);
            NotifyPropertyChanged(() => Comments);
            NotifyPropertyChanged(() => SubTitle);
        }

        /// <summary>
        /// True for the same states that give SubTitle a warning-style text, plus a minor version
        /// difference, which has no SubTitle text of its own.
        /// </summary>
        public bool SubTitleIsColored
        {
            get
            {
                return VersionDiffersByMajor || VersionDiffersByMinor || NoLicense || BasicLicense || PatientMonitorAlreadConnected;
            }
        }

        /// <summary>
        /// The checks run in priority order and the first match wins: a major version mismatch
        /// hides license text, and license text hides manual-entry and link-box text. The scenario
        /// description appears only for items that match none of the earlier cases.
        /// </summary>
        public string SubTitle
        {
            get
            {
                if (VersionDiffersByMajor)
                {
                    // When the simulator is newer, this application needs the upgrade, and the
                    // message names this program and the simulator version; otherwise the
                    // simulator needs the upgrade.
                    if (SimulatorVersionIsNewer)
                    {
                        return string.Format(Resources.Texts.SubTitle_VersionDiffersAppRequiresUpgrade_Format, Tools.Tools.ProgramName, ApplicationVersion);
                    }
                    else
                    {
                        return Resources.Texts.SubTitle_VersionDiffersSimRequiresUpgrade;
                    }
                }
                else if (NoLicense)
                {
                    if (Tools.Tools.IsPatientMonitor && IsConnectedDirectlyToSimPadLinkBox)
                    {
                        return DaltaRix.Resources.Texts.License_ConnectingToASimPadLinkBox;
                    }
                    return Resources.Texts.SubTitle_AddLicenseToConnect;
                }
                else if (BasicLicense)
                {
                    return Resources.Texts.License_HasBasicLicense;
                }
                else if (ManualItem)
                {
                    return Resources.Texts.SubTitle_RemoteSimulator;
                }
                else if (IsVirtual && IP == null)
                {
                    return Resources.Texts.SubTitle_ReadyToStart;
                }
                else if (Tools.Tools.IsPatientMonitor && IsConnectedDirectlyToSimPadLinkBox && !SimMonitorServiceRunning)
                {
                    return Resources.Texts.SubTitle_ClickForInfo;
                }
                else if (PatientMonitorAlreadConnected && IsSimPadLinkBox)
                {
                    return Resources.Texts.SubTitle_PatientMonitorAlreadyConnected;
                }
                else if (IsSimPadLinkBox)
                {
                    // Relies on SimulationMaster never being null, which the constructor ensures
                    // with an empty string.
                    if (SimulationMaster.Length > 0)
                    {
                        return Resources.Texts.UsedBy + SimulationMaster;
                    }
                    else if (ManikinType == ManikinNameEnum.UnknownManikin)
                    {
                        return Resources.Texts.SubTitle_UnknownManikin;
                    }
                    else if (BLE_Device != null)
                    {
                        // A link box found over Bluetooth asks for network setup when it has no IP
                        // or its last ping round got no answer; otherwise it falls through to the
                        // start-state text.
                        if ((string.IsNullOrEmpty(IP)) || (PingFailed))
                        {
                            return Resources.Texts.SubTitle_ClickToConfigureNetwork;
                        }
                    }
                    return Resources.Texts.SubTitle_RunningInStartState;
                }

                else if (ScenarioDescription != null)
                {
                    return ScenarioDescription;
                }

                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// UnknownManikin has no entry in GetImageString but always gets a substitute image in
        /// GetImageSourceByManikinType, so it counts as having one.
        /// </summary>
        public bool HasImage
        {
            get
            {
                if (ManikinType == ManikinNameEnum.UnknownManikin)
                {
                    return true;
                }
                return !string.IsNullOrEmpty(GetImageString(ManikinType));
            }
        }
        [XmlIgnore]
        public BitmapImage ImageSource
        {
            get
            {
                return GetImageSourceByManikinType(ManikinType, IsSimPadLinkBox);
            }
        }
        
        /// <summary>
        /// Maps each type to a pack URI inside the Lleap.Ui.Base assembly. Several types share one
        /// image, and any type not listed gets an empty string, which makes HasImage false.
        /// </summary>
        internal static string GetImageString(ManikinNameEnum manikinType)
        {
            string imageString;
            switch (manikinType)
            {
                case ManikinNameEnum.SimMan3G:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_3g.png";
                    break;
                case ManikinNameEnum.SimMan3GTrauma:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_3gtrauma.png";
                    break;
                case ManikinNameEnum.SimMan3GMystic:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_3gmystic.png";
                    break;
                case ManikinNameEnum.SimManALS:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_simman_als.png";
                    break;
                case ManikinNameEnum.SimMan3GEssentialBleeding:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_bleeding.png";
                    break;
                case ManikinNameEnum.SimMan3GEssential:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_essential.png";
                    break;
                case ManikinNameEnum.SimJunior:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_junior.png";
                    break;
                case ManikinNameEnum.SimJunior2:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_junior.png";
                    break;
                case ManikinNameEnum.SimBaby2:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_simbaby2.png";
                    break;
                case ManikinNameEnum.SimMomGroup:
                case ManikinNameEnum.SimMomManualDelivery:
                case ManikinNameEnum.SimMomAutomaticDelivery:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_simmom.png";
                    break;
                case ManikinNameEnum.SimNewB:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_simnewb.png";
                    break;
                case ManikinNameEnum.SimNewB2:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_simnewb2.png";
                    break;
                case ManikinNameEnum.TaskTrainer:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_local.png";
                    break;
                case ManikinNameEnum.StandardizedPatient:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_local.png";
                    break;
                case ManikinNameEnum.PrematureAnne:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_prematureanne.png";
                    break;
                case ManikinNameEnum.P77:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_P77.png";
                    break;
                case ManikinNameEnum.MamaAnne:
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_mamaanne.png";
                    break;
                default:
                    imageString = "";
                    break;
            }

            return imageString;
        }
        /// <summary>
        /// For UnknownManikin, the link-box image is used when isSimPad is true and the local image
        /// otherwise. With no image string, an uninitialised BitmapImage is returned instead of
        /// null, so bindings always get an object.
        /// </summary>
        internal static BitmapImage GetImageSourceByManikinType(ManikinNameEnum manikinType, bool isSimPad = true)
        {
            var imageString = GetImageString(manikinType);
            if (manikinType == ManikinNameEnum.UnknownManikin)
            {
                if (isSimPad)
                {
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_simpad_linkbox.png";
                }
                else
                {
                    imageString = "pack://application:,,,/Lleap.Ui.Base;component/Resources/simulator_local.png";
                }
            }
            var bmp = new BitmapImage();
            if (!string.IsNullOrEmpty(imageString))
            {
                bmp.BeginInit();
                bmp.UriSource = new Uri(imageString, UriKind.RelativeOrAbsolute);
                bmp.EndInit();
            }
            return bmp;
        }

        public bool IsLocalSimEngine { get; set; }

        public bool IsSimPadLinkBox { get; set; }

        /// <summary>
        /// Picks the address to connect to and formats the service URI with it. address is
        /// IPAddress.Any unless a real address is found, and pingFailed is false unless a ping is
        /// tried and fails. The method returns null when no usable address is found.
        /// </summary>
        public string GetWCFSapsServiceUri(out IPAddress address, out bool pingFailed)
        {
            pingFailed = false;
            address = IPAddress.Any;
            string serviceFormat;
            serviceFormat = IsSimPadLinkBox && Tools.Tools.IsPatientMonitor ? HttpServiceFormat : NetTcpServiceFormat;

            // for simulators on the outside, we have not connected to multiple ip-addresses nor can we ping
            if (ManualItem || string.IsNullOrEmpty(IP) && string.IsNullOrEmpty(IPList))   // check to avoid IP=null in string.Format() below
            {
                if (!string.IsNullOrEmpty(Host))
                {
                    try
                    {
                        // Only the first IPv4 result is used; if DNS returns only IPv6 addresses,
                        // the method returns null.
                        foreach (IPAddress ip in Dns.GetHostAddresses(Host))
                        {
                            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                address = ip;
                                pingFailed = !CanPing(address);
                                return string.Format(serviceFormat, ip);
                            }
                        }
                        return null;
                    }
                    catch (System.Net.Sockets.SocketException e)
                    {
                        Tools.Log.Info(e, "Simulator.MainTarget unable to get main target for a manual item");
                        return null;
                    }
                }
                else if (!string.IsNullOrEmpty(IP))
                {
                    // A manual entry without a host must have a parseable IP, and that single
                    // address is pinged once.
                    if (IPAddress.TryParse(IP, out address))
                    {
                        pingFailed = !CanPing(address);
                        return string.Format(serviceFormat, IP);
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(IP))
                {
                    return null;
                }
                else if (IP == "127.0.0.1") // no ping for localhost
                {
                    address = IPAddress.Parse(IP);
                }
                else
                {
                    // With the default argument, PingToFindBestIP still returns an address when no
                    // ping answers, so null here means no address at all. The out pingFailed then
                    // stays false, and the PingFailed field holds the ping outcome.
                    address = PingToFindBestIP();
                    if (address == null)
                    {
                        pingFailed = true;
                        return null;
                    }
                }
                return string.Format(serviceFormat, address);
            }
        }
        /// <summary>
        /// Manual entries and link boxes get null; for everything else, the target comes from
        /// ClientFacade for the protocol named in the asynchronousUpdateProtocol app setting.
        /// </summary>
        public string GetDataTarget()
        {
            // clear datatarget for MCB managed Simulators
            // so that AlivePump don't can't connect to it again
            if (IsSimPadLinkBox || ManualItem)
            {
                return null;
            }
            var asynchronousUpdateProtocol = ConfigurationManager.AppSettings["asynchronousUpdateProtocol"];
            var connectionDataUri = ClientFacade.sGet().getConnectionDataUri(asynchronousUpdateProtocol);
            Tools.Log.Info("DataTarget from ClientFacade is '{0}'", connectionDataUri);
            return connectionDataUri;
        }
		public List<SimulatorMessage> Comments { get; set; }
        public ManikinNameEnum ManikinType { get; set; }
        public DetectionSourceEnum DetectionSource { get; set; }
        public bool IsConnectedDirectlyToSimPadLinkBox { get; set; }
        public string ProtocolVersion { get; set; }
        public string ApplicationVersion { get; set; }
		public bool SOMHotfixVersionIsOld { get; set; }

        #region Select command

        /// <summary>
        /// Raised with this instance when SelectCommand runs; with no subscribers, selecting does
        /// nothing.
        /// </summary>
        public event Action<Simulator> SelectEvent;
        void Select()
        {
            if (SelectEvent != null) SelectEvent(this);
        }

        /// <summary>
        /// A new RelayCommand is created on every read; it can always execute and simply raises
        /// SelectEvent.
        /// </summary>
        public System.Windows.Input.ICommand SelectCommand
        {
            get
            {
                return new RelayCommand(o => Select());
            }
        }
        #endregion
        /// <summary>
        ///   Used for ordering.
        /// </summary>
        public int CompareTo(Simulator other)
        {
            // Items with an IP sort before items without one, and local engines come first after
            // that. Two local engines compare equal, whatever their names.
            if (string.IsNullOrEmpty(IP) && !string.IsNullOrEmpty(other.IP))
            {
                return 1;
            }
            if (!string.IsNullOrEmpty(IP) && string.IsNullOrEmpty(other.IP))
            {
                return -1;
            }
            if (IsLocalSimEngine && !other.IsLocalSimEngine)
            {
                return -1;
            }
            if (!IsLocalSimEngine && other.IsLocalSimEngine)
            {
                return 1;
            }
            if (IsLocalSimEngine && other.IsLocalSimEngine)
            {
                return 0;
            }
            // An explicit SortOrder wins over none and ascends, so 2 sorts before 5 and both
            // before -1. Only when neither has one are names compared ordinally, so "Zeta" sorts
            // before "alpha".
            if (SortOrder != -1 && other.SortOrder==-1)
            {
                return -1;
            }
            if (SortOrder == -1 && other.SortOrder != -1)
            {
                return 1;
            }
            if (SortOrder != -1 && other.SortOrder != -1)
            {
                return SortOrder.CompareTo(other.SortOrder);
            }
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }
        /// <summary>
        /// Pings a single address with the pingMaxTimeout setting, default 2000, and treats any
        /// answer as success.
        /// </summary>
        protected bool CanPing(IPAddress ip)
        {
            var timeout = Tools.Tools.GetIntSetting("pingMaxTimeout", 2000);
            var ips = new List<IPAddress> { ip };
            var answeringAddress = NetworkTools.PingToFindBestIP(timeout, ips);
            return answeringAddress != null;
        }

        /// <summary>
        /// Addresses on wireless interfaces are pinged only if none of the other addresses
        /// answered, so wired routes are preferred. An address whose interface is unknown counts as
        /// non-wireless.
        /// </summary>
        public IPAddress PingToFindBestIP(bool returnOnlyAddressEvenIfFailing = true)
        {
            // Setup of pings
            var addresses = new List<IPAddress>();
            var wirelessAddresses = new List<IPAddress>();

            foreach (var addr in IPLocations)
            {
                if (addr.NetworkInterface != null && addr.NetworkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    wirelessAddresses.Add(addr.IPAddress);
                }
                else
                {
                    addresses.Add(addr.IPAddress);
                }
            }

            // Execute pings
            IPAddress result = null;
            int timeout = Tools.Tools.GetIntSetting("pingMaxTimeout", 2000);
            if (addresses.Count > 0)
            {
                result = NetworkTools.PingToFindBestIP(timeout, addresses);
            }

            if (result == null && wirelessAddresses.Count > 0)
            {
                result = NetworkTools.PingToFindBestIP(timeout, wirelessAddresses);
            }

            // The field records whether any address answered, before any fallback address is
            // substituted below.
            PingFailed = result == null;

            // In fallback mode, an unreachable simulator still gets an address: the first
            // non-wireless one, or else the first wireless one.
            if (returnOnlyAddressEvenIfFailing)
            {
                if (result == null && addresses.Count > 0)
                {
                    result = addresses[0];
                }
                if (result == null && wirelessAddresses.Count > 0)
                {
                    result = wirelessAddresses[0];
                }
            }

            // IP and InterfaceIndex are rewritten only when IP was already set. InterfaceIndex
            // changes only if the chosen location's interface has IPv4 properties.
            if (result != null && IP != null && IP.Length > 0)
            {
                foreach (var addr in IPLocations)
                {
                    if (addr.IPAddress.Equals(result))
                    {
                        var ipProp = NetworkTools.GetIPv4PropFromInterface(addr.NetworkInterface);
                        if (ipProp != null)
                        {
                            InterfaceIndex = ipProp.Index;
                            break;
                        }
                    }
                }

                IP = result.ToString();
            }

            // Last resort when IPLocations is empty: the stored IP is parsed, which throws if IP
            // is not a valid address.
            if (returnOnlyAddressEvenIfFailing && result == null && !string.IsNullOrEmpty(IP))
            {
                result = IPAddress.Parse(IP);
            }
            return result;
        }

        /// <summary>
        /// This blocks on the async meta request through .Result. The address is the one
        /// GetWCFSapsServiceUri chose, also for a host name entered by hand, whose IP stays empty.
        /// When no meta API answers, connecting is disabled and nothing else changes.
        /// </summary>
        public void RequestSimulatorInformation(IPAddress address)
        {
            // The first source is always Simulator3GMetaApi(false); the second depends on whether
            // this application is the patient monitor.
            var api = new SimulatorMetaApi(new ISimulatorMetaApi[]
                 {
                     new Simulator3GMetaApi(false),
                     Tools.Tools.IsPatientMonitor ? 
                        new Simulator3GMetaApi(true) : 
                        new SimulatorLinkboxMetaApi()
                 });

            // .Result rethrows a failure of the request task wrapped in an AggregateException, so
            // the null check below covers only a completed request with no answer.
            var result = api.RequestSimulatorMetaInfoAsync(address).Result;

            if (result == null)
            {
                CanConnect = false;
                return;
            }

            ManikinType = result.ManikinType;
            if (!string.IsNullOrEmpty(result.ApplicationVersion) && !result.ApplicationVersion.Equals("0.0.0.0"))
            {
                ApplicationVersion = result.ApplicationVersion;
            }
            if (!string.IsNullOrEmpty(result.ProtocolVersion) && !result.ProtocolVersion.Equals("0.0.0.0"))
            {
                ProtocolVersion = result.ProtocolVersion;
            }
            // An McbApp server marks the simulator as a link box; a direct connection is assumed
            // whenever it is one.
            IsSimPadLinkBox = result.ServerType == UsedServer.McbApp;
            IsConnectedDirectlyToSimPadLinkBox = IsSimPadLinkBox;
            IsRealManikin = result.IsVirtual == false;
            // Must run after the fields above are set, because it reads IsRealManikin,
            // IsSimPadLinkBox and both versions.
            UpdateCanConnect();
        }
        
        /// <summary>
        /// Recomputes CanConnect from the application role, the license state, whether the manikin
        /// is virtual, the server type and the versions. On refusal, Comments is replaced by one
        /// message carrying the reason, which then appears in the tooltip; when connecting is
        /// allowed, existing comments are left as they are.
        /// </summary>
        void UpdateCanConnect()
        {
            string reason;
            CanConnect = SimulatorConnectionAllowance.MayConnect(Tools.Tools.IsPatientMonitor, 
                                                                 !SimulatorDiscoveryManager.HasNoLicense, 
                                                                 !IsRealManikin, IsSimPadLinkBox ? UsedServer.McbApp : UsedServer.RiApp, 
                                                                 ApplicationVersion,
                                                                 ProtocolVersion,
                                                                 out reason);
            if (!CanConnect)
            {
                Comments.Clear();
                Comments.Add(new SimulatorMessage(reason, string.Empty));
            }
        }

        /// <summary>
        /// Includes Tip, so formatting an instance may log a version parse error or rewrite a Debug
        /// ApplicationVersion.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3} {4}", Name, ManikinType, InterfaceIndex, IP, Tip);
        }
    }
}
