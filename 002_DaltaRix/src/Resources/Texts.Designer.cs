namespace DaltaRix.Resources {
    using System;

    /// <summary>
    ///   En klasse med stærkt indtastning til søgning i strenge, lokaliseret osv.
    /// </summary>
    // Denne klasse er automatisk genereret af klassen StronglyTypedResourceBuilder
    // via et værktøj som ResGen eller Visual Studio.
    // Hvis du vil føje eller fjerne et medlem skal du redigere .ResX-filen
    // og derefter genopbygge filen med ResGen med /str eller helt enkelt 
    // genopbygge dit VS-projekt.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Texts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Texts() {
        }
        
        /// <summary>
        ///   Returnerer cachelagret ResourceManager-instans, der bruges af denne klasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DaltaRix.Resources.Texts", typeof(Texts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Tilsidesætter CurrentUICulture-egenskaben for den aktuelle tråd for alle
        ///   ressourceopslagssøgninger, der bruger denne stærkt indtastede ressourceklasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Address:.
        /// </summary>
        public static string AddressTitleColon {
            get {
                return ResourceManager.GetString("AddressTitleColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner The application will close after this message..
        /// </summary>
        public static string ApplicationClosesText {
            get {
                return ResourceManager.GetString("ApplicationClosesText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Apply.
        /// </summary>
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Automatic Delivery.
        /// </summary>
        public static string Automatic_Delivery {
            get {
                return ResourceManager.GetString("Automatic Delivery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Several debriefing systems found on the network. Or find system by entering its IP manually..
        /// </summary>
        public static string AutomaticDeliverySubTitle {
            get {
                return ResourceManager.GetString("AutomaticDeliverySubTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner QCPR is sent to debrief system automatically after simulation..
        /// </summary>
        public static string AutomaticDeliveryTooltip {
            get {
                return ResourceManager.GetString("AutomaticDeliveryTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Back.
        /// </summary>
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Bonjour can&apos;t start..
        /// </summary>
        public static string BonjourException {
            get {
                return ResourceManager.GetString("BonjourException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Network Discovery service (Bonjour) failed to start. This can be caused by anti-virus/anti-malware applications on this computer..
        /// </summary>
        public static string BonjourFailedToStart {
            get {
                return ResourceManager.GetString("BonjourFailedToStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner You need to temporarily discable anti-virus, anti-malware or similar software on this computer, exit this application and start it again..
        /// </summary>
        public static string BonjourFailedToStart2Text {
            get {
                return ResourceManager.GetString("BonjourFailedToStart2Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Bonjour (Network Discovery service) stopped.
        /// </summary>
        public static string BonjourIsStopped {
            get {
                return ResourceManager.GetString("BonjourIsStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Bonjour (Network Discovery service) not installed. You can maybe find a proper version on simulator zalrevel website..
        /// </summary>
        public static string BonjourNotInstalled {
            get {
                return ResourceManager.GetString("BonjourNotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner (Bonjour).
        /// </summary>
        public static string BonjourService {
            get {
                return ResourceManager.GetString("BonjourService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner A simulation is already running, either stop it or select the running item to proceed..
        /// </summary>
        public static string CannotGoNextWhenProcessRunning {
            get {
                return ResourceManager.GetString("CannotGoNextWhenProcessRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Can only connect to SimMom..
        /// </summary>
        public static string CanOnlyConnectToSimMom {
            get {
                return ResourceManager.GetString("CanOnlyConnectToSimMom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Close.
        /// </summary>
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Unable to connect to simulator for unknown reason: \n{0}\n Please try again..
        /// </summary>
        public static string CouldNotConnectToSimulator1 {
            get {
                return ResourceManager.GetString("CouldNotConnectToSimulator1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Debriefing system on this computer.
        /// </summary>
        public static string DebriefingSystemOnThisComputer {
            get {
                return ResourceManager.GetString("DebriefingSystemOnThisComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Debrief system ({0}) requires upgrade..
        /// </summary>
        public static string DebriefInterfaceIsToNewFormat {
            get {
                return ResourceManager.GetString("DebriefInterfaceIsToNewFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Debrief system ({0}) requires upgrade..
        /// </summary>
        public static string DebriefSystemIsOldFormat {
            get {
                return ResourceManager.GetString("DebriefSystemIsOldFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Automatic Delivery.
        /// </summary>
        public static string DeliveryMethod_Automatic {
            get {
                return ResourceManager.GetString("DeliveryMethod_Automatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Manual Delivery.
        /// </summary>
        public static string DeliveryMethod_Manual {
            get {
                return ResourceManager.GetString("DeliveryMethod_Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Access Point/Wired.
        /// </summary>
        public static string DeviceSetup_AccessPointOrWired {
            get {
                return ResourceManager.GetString("DeviceSetup_AccessPointOrWired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Add device....
        /// </summary>
        public static string DeviceSetup_AddDevice {
            get {
                return ResourceManager.GetString("DeviceSetup_AddDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Bluetooth.
        /// </summary>
        public static string DeviceSetup_Bluetooth {
            get {
                return ResourceManager.GetString("DeviceSetup_Bluetooth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connected.
        /// </summary>
        public static string DeviceSetup_Connected {
            get {
                return ResourceManager.GetString("DeviceSetup_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connecting....
        /// </summary>
        public static string DeviceSetup_Connecting {
            get {
                return ResourceManager.GetString("DeviceSetup_Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Failed to launch virtual simulation engine. Please ensure the virtual simulation engine is installed, and try again..
        /// </summary>
        public static string DeviceSetup_FailedToLaunchEngine {
            get {
                return ResourceManager.GetString("DeviceSetup_FailedToLaunchEngine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Great! Now, let&apos;s connect your devices..
        /// </summary>
        public static string DeviceSetup_GreatNowLetsConnect {
            get {
                return ResourceManager.GetString("DeviceSetup_GreatNowLetsConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner local.
        /// </summary>
        public static string DeviceSetup_LocalVirtualSimEngine {
            get {
                return ResourceManager.GetString("DeviceSetup_LocalVirtualSimEngine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Checking network status....
        /// </summary>
        public static string DeviceSetup_NetworkChecking {
            get {
                return ResourceManager.GetString("DeviceSetup_NetworkChecking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Unknown network.
        /// </summary>
        public static string DeviceSetup_NetworkUnknown {
            get {
                return ResourceManager.GetString("DeviceSetup_NetworkUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner No network.
        /// </summary>
        public static string DeviceSetup_NoNetwork {
            get {
                return ResourceManager.GetString("DeviceSetup_NoNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Not Connected.
        /// </summary>
        public static string DeviceSetup_NotConnected {
            get {
                return ResourceManager.GetString("DeviceSetup_NotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Open network.
        /// </summary>
        public static string DeviceSetup_OpenNetwork {
            get {
                return ResourceManager.GetString("DeviceSetup_OpenNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Password required.
        /// </summary>
        public static string DeviceSetup_PasswordWindowTitle {
            get {
                return ResourceManager.GetString("DeviceSetup_PasswordWindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner patient monitor.
        /// </summary>
        public static string DeviceSetup_PatientMonitor {
            get {
                return ResourceManager.GetString("DeviceSetup_PatientMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner remote.
        /// </summary>
        public static string DeviceSetup_RemoteVirtualSimEngine {
            get {
                return ResourceManager.GetString("DeviceSetup_RemoteVirtualSimEngine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner patient monitor..
        /// </summary>
        public static string DeviceSetup_SearchForSimulatorModelHint {
            get {
                return ResourceManager.GetString("DeviceSetup_SearchForSimulatorModelHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Manikin Name or IP.
        /// </summary>
        public static string DeviceSetup_SearchForSimulatorNameHint {
            get {
                return ResourceManager.GetString("DeviceSetup_SearchForSimulatorNameHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Secured network.
        /// </summary>
        public static string DeviceSetup_SecuredNetwork {
            get {
                return ResourceManager.GetString("DeviceSetup_SecuredNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Select your patient monitor.
        /// </summary>
        public static string DeviceSetup_SelectMonitor {
            get {
                return ResourceManager.GetString("DeviceSetup_SelectMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Select your simulator.
        /// </summary>
        public static string DeviceSetup_SelectSimulator {
            get {
                return ResourceManager.GetString("DeviceSetup_SelectSimulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Simulator.
        /// </summary>
        public static string DeviceSetup_Simulator {
            get {
                return ResourceManager.GetString("DeviceSetup_Simulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Start (Standardized Patient).
        /// </summary>
        public static string DeviceSetup_StartPhysical {
            get {
                return ResourceManager.GetString("DeviceSetup_StartPhysical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Start (Simulator).
        /// </summary>
        public static string DeviceSetup_StartRealSimulator {
            get {
                return ResourceManager.GetString("DeviceSetup_StartRealSimulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Start (Virtual).
        /// </summary>
        public static string DeviceSetup_StartVirtual {
            get {
                return ResourceManager.GetString("DeviceSetup_StartVirtual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Wired.
        /// </summary>
        public static string DeviceSetup_Wired {
            get {
                return ResourceManager.GetString("DeviceSetup_Wired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Wired network.
        /// </summary>
        public static string DeviceSetup_WiredNetwork {
            get {
                return ResourceManager.GetString("DeviceSetup_WiredNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Wireless.
        /// </summary>
        public static string DeviceSetup_Wireless {
            get {
                return ResourceManager.GetString("DeviceSetup_Wireless", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Error.
        /// </summary>
        public static string ErrorText {
            get {
                return ResourceManager.GetString("ErrorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Exception:.
        /// </summary>
        public static string Exception {
            get {
                return ResourceManager.GetString("Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner An exception was caught: \n{0} \n {1} \n {2}.
        /// </summary>
        public static string ExceptionOccurred {
            get {
                return ResourceManager.GetString("ExceptionOccurred", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Unable to connect to simulator. Please try again..
        /// </summary>
        public static string FailedToConnectPleaseTryAgain {
            get {
                return ResourceManager.GetString("FailedToConnectPleaseTryAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner QD60 feature not installed on patient monitor..
        /// </summary>
        public static string Format_FeatureInstallationNotFound {
            get {
                return ResourceManager.GetString("Format_FeatureInstallationNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner {1}&lt;br/&gt;Latest application version found here: &lt;a href=&apos;{0}&apos;&gt;here&lt;/a&gt;.
        /// </summary>
        public static string Format_LatestAppVersionFoundHere {
            get {
                return ResourceManager.GetString("Format_LatestAppVersionFoundHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner LinkBox requires an update. Note that the remote control functionality will be unavailable on SimMan until the LinkBox is updated..
        /// </summary>
        public static string Format_LinkBoxRequiresUpdate {
            get {
                return ResourceManager.GetString("Format_LinkBoxRequiresUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner The version of LLEAP on remote device must be &apos;{0}&apos; to allow LLEAP TCP/IP against it. You can find the version number on the remote device.
        /// </summary>
        public static string Format_RemoteLLEAPMustBeUpdated {
            get {
                return ResourceManager.GetString("Format_RemoteLLEAPMustBeUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Simulator {0} requires an update..
        /// </summary>
        public static string Format_SimulatorRequiresUpdate {
            get {
                return ResourceManager.GetString("Format_SimulatorRequiresUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner This simulator requires an update. This action will launch web browser to simulator web interface. Follow the instructions to perform the update..
        /// </summary>
        public static string Format_ThisAppNeedsUpdating {
            get {
                return ResourceManager.GetString("Format_ThisAppNeedsUpdating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Full functionality on SimPad requires an update. ({0})\nTap here to perform the update and ensure full functionality..
        /// </summary>
        public static string FormatConsiderUpgradeDevice {
            get {
                return ResourceManager.GetString("FormatConsiderUpgradeDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Version has changed. ({0})\nTap here to start the upgrade process..
        /// </summary>
        public static string FormatUpgradeDeviceToConnect {
            get {
                return ResourceManager.GetString("FormatUpgradeDeviceToConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Host:.
        /// </summary>
        public static string HostTitleColon {
            get {
                return ResourceManager.GetString("HostTitleColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner IP:.
        /// </summary>
        public static string IPTitleColon {
            get {
                return ResourceManager.GetString("IPTitleColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connected:.
        /// </summary>
        public static string LAN_Connected {
            get {
                return ResourceManager.GetString("LAN_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Not Available.
        /// </summary>
        public static string LAN_NotAvailable {
            get {
                return ResourceManager.GetString("LAN_NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Disconnected.
        /// </summary>
        public static string LAN_NotConnected {
            get {
                return ResourceManager.GetString("LAN_NotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Unable to connect for reason:\n%1\n\nPlease try again..
        /// </summary>
        public static string License_CannotConnectForOtherReason {
            get {
                return ResourceManager.GetString("License_CannotConnectForOtherReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connecting to a basic license simulator..
        /// </summary>
        public static string License_ConnectingBasicLicense {
            get {
                return ResourceManager.GetString("License_ConnectingBasicLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connecting to a patient monitor..
        /// </summary>
        public static string License_ConnectingToAPatientSimulator {
            get {
                return ResourceManager.GetString("License_ConnectingToAPatientSimulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connecting to a session viewer..
        /// </summary>
        public static string License_ConnectingToARemoteSessionViewer {
            get {
                return ResourceManager.GetString("License_ConnectingToARemoteSessionViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connecting to a simulation engine..
        /// </summary>
        public static string License_ConnectingToARemoteSimulationEngine {
            get {
                return ResourceManager.GetString("License_ConnectingToARemoteSimulationEngine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connecting to a SimPad LinkBox..
        /// </summary>
        public static string License_ConnectingToASimPadLinkBox {
            get {
                return ResourceManager.GetString("License_ConnectingToASimPadLinkBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret string, der ligner Connecting to a SimViewServer..
        /// </summary>
        public static string License_ConnectingToASimViewServer {
            get {
                return ResourceManager.GetString("License_ConnectingToASimViewServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connecting to this type of simulator..
        /// </summary>
        public static string License_ConnectingToThisTypeOfSimulator {
            get {
                return ResourceManager.GetString("License_ConnectingToThisTypeOfSimulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connecting unlic to lic..
        /// </summary>
        public static string License_ConnectingToUnlic {
            get {
                return ResourceManager.GetString("License_ConnectingToUnlic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connecting unlicensed to licensed session..
        /// </summary>
        public static string License_ConnectingUnlicToLicSession {
            get {
                return ResourceManager.GetString("License_ConnectingUnlicToLicSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Full licenses.
        /// </summary>
        public static string License_Full {
            get {
                return ResourceManager.GetString("License_Full", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Simulator has basic license..
        /// </summary>
        public static string License_HasBasicLicense {
            get {
                return ResourceManager.GetString("License_HasBasicLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner No license found.
        /// </summary>
        public static string License_NoLicenseFound {
            get {
                return ResourceManager.GetString("License_NoLicenseFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner No licenses.
        /// </summary>
        public static string License_None {
            get {
                return ResourceManager.GetString("License_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner The &lt;strong&gt;started&lt;/strong&gt; simulation is using a default unlic license. Please see the OPC log for more details about license..
        /// </summary>
        public static string License_YouCurrentLicenseIs {
            get {
                return ResourceManager.GetString("License_YouCurrentLicenseIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner (LinkBox/SimMan Device).
        /// </summary>
        public static string LinkBoxSimManListItem {
            get {
                return ResourceManager.GetString("LinkBoxSimManListItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Only connecting to LinkBox on instructors ipad with no manikin connected, will make the LinkBox startup SimManW..
        /// </summary>
        public static string LinkBoxSimManListItemToolTip {
            get {
                return ResourceManager.GetString("LinkBoxSimManListItemToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Manual Delivery.
        /// </summary>
        public static string Manual_Delivery {
            get {
                return ResourceManager.GetString("Manual Delivery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Select this system from the list below..
        /// </summary>
        public static string ManualDeliverySubTitle {
            get {
                return ResourceManager.GetString("ManualDeliverySubTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Select the debrief system that will receive QCPR after simulation from the list below..
        /// </summary>
        public static string ManualDeliveryTooltip {
            get {
                return ResourceManager.GetString("ManualDeliveryTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Next.
        /// </summary>
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Only on BLE Messages.
        /// </summary>
        public static string OnlyOnBLEMessages {
            get {
                return ResourceManager.GetString("OnlyOnBLEMessages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Check the patient monitor state and network/wifi first..
        /// </summary>
        public static string PatientSimulator {
            get {
                return ResourceManager.GetString("PatientSimulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Patient monitor {0} is not reachable. Check its state and almost make sure it&apos;s connected to the network. (ErrorLevel {0}) (NoLLEAP).
        /// </summary>
        public static string PatientSimulatorNotReachable {
            get {
                return ResourceManager.GetString("PatientSimulatorNotReachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Reason: {0}.
        /// </summary>
        public static string PingFailedMessage_ToolTip {
            get {
                return ResourceManager.GetString("PingFailedMessage_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Failed to get simulator Virtual Manikin status. Failed to ping manikin virtual engine: {0}  RetryCount={1} (ErrorLevel {2})\n .
        /// </summary>
        public static string PingFailedMessages {
            get {
                return ResourceManager.GetString("PingFailedMessages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner computer had too few active network interfaces (most likely Wifi.Disabled).
        /// </summary>
        public static string PingFailedMessages_Reason1 {
            get {
                return ResourceManager.GetString("PingFailedMessages_Reason1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner computer had too few active network interfaces (most likely Wifi.Disabled)..
        /// </summary>
        public static string PingFailedMessages_Reason2 {
            get {
                return ResourceManager.GetString("PingFailedMessages_Reason2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Failed to ping patient monitor. Make sure it&apos;s turned off and no programs running that use it, then start again with fresh start. (ErrorLEvel {0}).
        /// </summary>
        public static string PingingTheSimulatorFailed {
            get {
                return ResourceManager.GetString("PingingTheSimulatorFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner This simulation has pulse checked, it is recommended to reset the simulation..
        /// </summary>
        public static string PulseChecked {
            get {
                return ResourceManager.GetString("PulseChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Running in start state is set on the simulator, please set simulator to ready..
        /// </summary>
        public static string RunningInStartState {
            get {
                return ResourceManager.GetString("RunningInStartState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner The running of CPR was canceled..
        /// </summary>
        public static string RunningWasCanceled {
            get {
                return ResourceManager.GetString("RunningWasCanceled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner SimMan 3G.
        /// </summary>
        public static string SelectManikin_Advanced {
            get {
                return ResourceManager.GetString("SelectManikin_Advanced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner SimMan 3G Plus.
        /// </summary>
        public static string SelectManikin_Basic {
            get {
                return ResourceManager.GetString("SelectManikin_Basic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Failed to reach patient monitor: {0}\nMake sure it&apos;s turned off and no programs running that use it, then start again with fresh start. (ErrorLEvel {1}).
        /// </summary>
        public static string SelectNetwork_FailedToReach2 {
            get {
                return ResourceManager.GetString("SelectNetwork_FailedToReach2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Session Viewer.
        /// </summary>
        public static string SessionViewer {
            get {
                return ResourceManager.GetString("SessionViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner SimPad LinkBox.
        /// </summary>
        public static string SimPadLinkBox {
            get {
                return ResourceManager.GetString("SimPadLinkBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Simulation running, started by {0} at {1}.
        /// </summary>
        public static string SimulationRunningStartedBy {
            get {
                return ResourceManager.GetString("SimulationRunningStartedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Standardized Patient.
        /// </summary>
        public static string Simulator_StandardizedPatient {
            get {
                return ResourceManager.GetString("Simulator_StandardizedPatient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Start.
        /// </summary>
        public static string Simulator_Start {
            get {
                return ResourceManager.GetString("Simulator_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Start (Standardized Patient).
        /// </summary>
        public static string Simulator_StartStandardizedPatient {
            get {
                return ResourceManager.GetString("Simulator_StartStandardizedPatient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Start (Task Trainer).
        /// </summary>
        public static string Simulator_StartTaskTrainer {
            get {
                return ResourceManager.GetString("Simulator_StartTaskTrainer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Task Trainer.
        /// </summary>
        public static string Simulator_TaskTrainer {
            get {
                return ResourceManager.GetString("Simulator_TaskTrainer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Virtual.
        /// </summary>
        public static string Simulator_Virtual {
            get {
                return ResourceManager.GetString("Simulator_Virtual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connected to simulator, restart now?.
        /// </summary>
        public static string SimulatorConnectedRestartNow {
            get {
                return ResourceManager.GetString("SimulatorConnectedRestartNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Security update available for simulator. Update via link provided by instructor..
        /// </summary>
        public static string SimulatorSecurityUpdateAvailable {
            get {
                return ResourceManager.GetString("SimulatorSecurityUpdateAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner SimViewServer.
        /// </summary>
        public static string SimViewServer {
            get {
                return ResourceManager.GetString("SimViewServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Hide this.
        /// </summary>
        public static string Startup_HideThis {
            get {
                return ResourceManager.GetString("Startup_HideThis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Please make sure the SimPad is connected to the same wired network as the SLE devices..
        /// </summary>
        public static string Startup_StartUpNetworkHint {
            get {
                return ResourceManager.GetString("Startup_StartUpNetworkHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Please make sure the SimPad is connected to the same access point as the SLE device..
        /// </summary>
        public static string Startup_StartUpWlanHint {
            get {
                return ResourceManager.GetString("Startup_StartUpWlanHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Start virtual patient to see simulated cardiac activity. If a virtual simulation does not start, ensure the virtual simulation software is installed..
        /// </summary>
        public static string StartVirtual1 {
            get {
                return ResourceManager.GetString("StartVirtual1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Add license to connect.
        /// </summary>
        public static string SubTitle_AddLicenseToConnect {
            get {
                return ResourceManager.GetString("SubTitle_AddLicenseToConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Find more info here..
        /// </summary>
        public static string SubTitle_ClickForInfo {
            get {
                return ResourceManager.GetString("SubTitle_ClickForInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Open device settings..
        /// </summary>
        public static string SubTitle_ClickToConfigureNetwork {
            get {
                return ResourceManager.GetString("SubTitle_ClickToConfigureNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Already connected to SimMan Advanced patient monitor and can&apos;t connect to simulator..
        /// </summary>
        public static string SubTitle_PatientMonitorAlreadyConnected {
            get {
                return ResourceManager.GetString("SubTitle_PatientMonitorAlreadyConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Ready to start..
        /// </summary>
        public static string SubTitle_ReadyToStart {
            get {
                return ResourceManager.GetString("SubTitle_ReadyToStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Session viewer..
        /// </summary>
        public static string SubTitle_RemoteDebrief {
            get {
                return ResourceManager.GetString("SubTitle_RemoteDebrief", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Simulation Engine..
        /// </summary>
        public static string SubTitle_RemoteSimulator {
            get {
                return ResourceManager.GetString("SubTitle_RemoteSimulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Running in start state is set on the simulator, please set simulator to ready..
        /// </summary>
        public static string SubTitle_RunningInStartState {
            get {
                return ResourceManager.GetString("SubTitle_RunningInStartState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Manikin was not detected..
        /// </summary>
        public static string SubTitle_UnknownManikin {
            get {
                return ResourceManager.GetString("SubTitle_UnknownManikin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Version has changed. (Application:{0} Required:{1})\n\nTap here to start the upgrade update process on device..
        /// </summary>
        public static string SubTitle_VersionDiffersAppRequiresUpgrade_Format {
            get {
                return ResourceManager.GetString("SubTitle_VersionDiffersAppRequiresUpgrade_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Version has changed. (Simulator:{0} Application:{1})\n\nTap here to start the upgrade update process..
        /// </summary>
        public static string SubTitle_VersionDiffersSimRequiresUpgrade {
            get {
                return ResourceManager.GetString("SubTitle_VersionDiffersSimRequiresUpgrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Tip.
        /// </summary>
        public static string TipText {
            get {
                return ResourceManager.GetString("TipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Application Version:.
        /// </summary>
        public static string Title_ApplicationVersion {
            get {
                return ResourceManager.GetString("Title_ApplicationVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner On this computer.
        /// </summary>
        public static string Title_LocalComputer {
            get {
                return ResourceManager.GetString("Title_LocalComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Select Device.
        /// </summary>
        public static string Title_SelectSimulator {
            get {
                return ResourceManager.GetString("Title_SelectSimulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Select Device.
        /// </summary>
        public static string Title_SelectSimulator_Long_Format {
            get {
                return ResourceManager.GetString("Title_SelectSimulator_Long_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Simulator Version:.
        /// </summary>
        public static string Title_SimulatorVersion {
            get {
                return ResourceManager.GetString("Title_SimulatorVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner No patient monitor connected.
        /// </summary>
        public static string TypeDescription_NoManikinConnected {
            get {
                return ResourceManager.GetString("TypeDescription_NoManikinConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Unable to connect to the simulator. Please check the network configuration. If connecting to the simulator using access point, ensure the ipad is connected with the same access point as the SLE device..
        /// </summary>
        public static string UnableToConnectToSimulator {
            get {
                return ResourceManager.GetString("UnableToConnectToSimulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Used by: {0}.
        /// </summary>
        public static string UsedBy {
            get {
                return ResourceManager.GetString("UsedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Follow the instructions on the debrief system to launch a virtual manikin. If no virtual manikin is started within 1 minute, please click on Back..
        /// </summary>
        public static string VirtualManikinWillBeStartedOnLocalComputer {
            get {
                return ResourceManager.GetString("VirtualManikinWillBeStartedOnLocalComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Waiting for simulation...
        /// </summary>
        public static string WaitOnLocalAddress {
            get {
                return ResourceManager.GetString("WaitOnLocalAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Waiting for simulation...
        /// </summary>
        public static string WaitOnRemoteAddress {
            get {
                return ResourceManager.GetString("WaitOnRemoteAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Ensure simulation is running before continuing..
        /// </summary>
        public static string WarningLocalSimulatorRunning {
            get {
                return ResourceManager.GetString("WarningLocalSimulatorRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner If a simple configuration is desired, it is recommended to use Magic system..
        /// </summary>
        public static string WarningMustKillVCAAndRiApp {
            get {
                return ResourceManager.GetString("WarningMustKillVCAAndRiApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connected:.
        /// </summary>
        public static string WiFi_Connected {
            get {
                return ResourceManager.GetString("WiFi_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Not Available.
        /// </summary>
        public static string WiFi_NotAvailable {
            get {
                return ResourceManager.GetString("WiFi_NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Disconnected.
        /// </summary>
        public static string WiFi_NotConnected {
            get {
                return ResourceManager.GetString("WiFi_NotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Cancel.
        /// </summary>
        public static string Wlan_Cancel {
            get {
                return ResourceManager.GetString("Wlan_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connected to wireless network {0}.
        /// </summary>
        public static string Wlan_Connected {
            get {
                return ResourceManager.GetString("Wlan_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connected.
        /// </summary>
        public static string Wlan_ConnectedShort {
            get {
                return ResourceManager.GetString("Wlan_ConnectedShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connection is taking longer than usual, please wait or select another network..
        /// </summary>
        public static string Wlan_ConnectionIsTakingLongerThanUsual {
            get {
                return ResourceManager.GetString("Wlan_ConnectionIsTakingLongerThanUsual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Hidden network.
        /// </summary>
        public static string Wlan_HiddenNetwork {
            get {
                return ResourceManager.GetString("Wlan_HiddenNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Select this option if your desired network is hidden..
        /// </summary>
        public static string Wlan_HiddenNetwork1 {
            get {
                return ResourceManager.GetString("Wlan_HiddenNetwork1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Channel:.
        /// </summary>
        public static string Wlan_InfoChannel {
            get {
                return ResourceManager.GetString("Wlan_InfoChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connected:.
        /// </summary>
        public static string Wlan_InfoConnected {
            get {
                return ResourceManager.GetString("Wlan_InfoConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Profile available:.
        /// </summary>
        public static string Wlan_InfoHasProfile {
            get {
                return ResourceManager.GetString("Wlan_InfoHasProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Name:.
        /// </summary>
        public static string Wlan_InfoName {
            get {
                return ResourceManager.GetString("Wlan_InfoName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner No wireless interface found..
        /// </summary>
        public static string Wlan_NoAdapterFound {
            get {
                return ResourceManager.GetString("Wlan_NoAdapterFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner No Zalrevel networks found nearby, please check wireless settings and try again.
        /// </summary>
        public static string Wlan_NoZalrevelNetworksFound {
            get {
                return ResourceManager.GetString("Wlan_NoZalrevelNetworksFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner No name.
        /// </summary>
        public static string Wlan_NoName {
            get {
                return ResourceManager.GetString("Wlan_NoName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner No wireless networks found nearby, please check wireless settings and try again.
        /// </summary>
        public static string Wlan_NoNetworksFound {
            get {
                return ResourceManager.GetString("Wlan_NoNetworksFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Target network is using an automatic DHCP network. IpAddress on SimPad is reset to automatic and Wi-Fi is being reset. This window will close automatically when connected again.
        /// </summary>
        public static string Wlan_NotAllowedToConnect2 {
            get {
                return ResourceManager.GetString("Wlan_NotAllowedToConnect2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Please try again.
        /// </summary>
        public static string Wlan_TryAgain {
            get {
                return ResourceManager.GetString("Wlan_TryAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Connection to wireless network: {0} failed..
        /// </summary>
        public static string Wlan_UnableToConnectToNetwork {
            get {
                return ResourceManager.GetString("Wlan_UnableToConnectToNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Please wait while verifying and connecting to wireless network {0}.
        /// </summary>
        public static string Wlan_VerifyingAndConnectingTo1 {
            get {
                return ResourceManager.GetString("Wlan_VerifyingAndConnectingTo1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Please wait while verifying and connecting to wireless network {0} using default password..
        /// </summary>
        public static string Wlan_VerifyingAndConnectUsingDefaultPasswordTo1 {
            get {
                return ResourceManager.GetString("Wlan_VerifyingAndConnectUsingDefaultPasswordTo1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner General error when accessing wireless hardware..
        /// </summary>
        public static string Wlan_WlanAvailability_GeneralError {
            get {
                return ResourceManager.GetString("Wlan_WlanAvailability_GeneralError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Wireless is powered down on SimPad..
        /// </summary>
        public static string Wlan_WlanAvailability_PoweredDown {
            get {
                return ResourceManager.GetString("Wlan_WlanAvailability_PoweredDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Søger efter en lokaliseret streng, der ligner Wireless service not started..
        /// </summary>
        public static string Wlan_WlanAvailability_ServiceNotStarted {
            get {
                return ResourceManager.GetString("Wlan_WlanAvailability_ServiceNotStarted", resourceCulture);
            }
        }
    }
}
