/*
 * Holds the connection choices that persist between runs (simulator, debriefing and profile) and
 * stores them as XML in two application settings. Load reads the main setting and writes it back
 * with the simulator and the run flags cleared. It then uses the exe config and the product
 * registry entry to decide whether automatic connection is suppressed, and builds the state; any
 * failure yields a default state. Save writes the main setting and, when simulator, debriefing and
 * profile are all set, also the express-start copy. CanDoExpressStart, PrepareExpressStart and
 * LatestWasAuto read that copy back.
 */
using System;
using System.Configuration;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using DaltaRix.SimulatorDiscovery;
using DaltaRix.Tools;
using DaltaRix.Properties;
using NetDataLib;
using DaltaRix;
using UnifiedTools;

namespace DaltaRix.Startup
{
    public class StartupState
    {
        #region Automatic started simulator and debriefing checks

        /// <summary>
        /// XmlIgnore keeps this flag out of the stored XML, so every loaded state starts with it
        /// set to false.
        /// </summary>
        [XmlIgnore]
        public bool HasCheckedLicense;

        #endregion

        #region Properties
        /// <summary>
        /// These four run flags are serialized, but Load resets them to false whenever it returns a
        /// stored state.
        /// </summary>
        public bool SimulatorConnected { get; set; }

        public bool DebriefingConnected { get; set; }

        public bool AppStarted { get; set; }

        public bool Ongoing { get; set; }

        // Handler for configuration file errors
        public static IConfigurationErrorsHandler ConfigurationErrorsHandler { get; set; }

        /// <summary>
        /// Each assignment saves the settings file at once. This is a separate setting from the one
        /// Load and Save use for the main state.
        /// </summary>
        [XmlIgnore]
        private static string ExpressStartStateString
        {
            get { return Settings.Default.ExpressStartState; }
            set { 
                Settings.Default.ExpressStartState = value;
                Settings.Default.Save();
            }
        }
        /// <summary>
        /// True only when the express-start XML exists and deserializes with simulator, debriefing
        /// and profile all set. An empty string or any parse error gives false.
        /// </summary>
        public static bool CanDoExpressStart()
        {
            try
            {
                var s = ExpressStartStateString;
                if (s != null && s.Length > 0)
                {
                    var state = Tools.Tools.FromXml<StartupState>(s);
                    return state.Simulator != null && state.Debriefing != null && state.Profile != null;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Copies the four stored values into this instance and sets DoExpressStart from the same
        /// three-way check. With no stored string, DoExpressStart keeps its current value; a parse
        /// error sets it to false before anything is copied.
        /// </summary>
        public bool PrepareExpressStart()
        {
            try
            {
                var s = ExpressStartStateString;
                if (s != null && s.Length > 0)
                {
                    var state = Tools.Tools.FromXml<StartupState>(s);
                    Simulator = state.Simulator;
                    Debriefing = state.Debriefing;
                    Profile = state.Profile;
                    LatestSessionWasAuto = state.LatestSessionWasAuto;
                    DoExpressStart = Simulator != null && Debriefing != null && Profile != null;
                }
            }
            catch
            {
                DoExpressStart = false;
            }
            return DoExpressStart;
        }

        /// <summary>
        /// Defaults to true when no express-start state is stored or when it cannot be parsed.
        /// </summary>
        public static bool LatestWasAuto()
        {
            try
            {
                var s = ExpressStartStateString;
                if (s != null && s.Length > 0)
                {
                    var state = Tools.Tools.FromXml<StartupState>(s);
                    return state.LatestSessionWasAuto;
                }
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Not serialized; Save clears it after building the XML.
        /// </summary>
        [XmlIgnore]
        public bool DoExpressStart { get; set; }

        public Debriefing Debriefing { get; set; }
        
        public Simulator Simulator { get; set; }

        public string Profile { get; set; }

        public bool LatestSessionWasAuto { get; set; }
        #endregion

        #region Public methods
        public static StartupState Load()
        {
            // First try to load with the current version of app.config and fail silently
            try
            {
                // stateXml keeps the text read before the rewrite below, so later steps still see the
                // stored simulator unless automatic connection is disabled.
                var stateXml = DaltaRixSettings.Default.StartupState;

                // The stored copy is rewritten with Simulator and the run flags cleared, so after
                // this the setting holds no simulator unless Save stores one again. A text that
                // fails to deserialize is dropped from the setting, although stateXml still holds
                // it.
                if(DaltaRixSettings.Default.StartupState != null)
                {
                    try
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(StartupState));
                        var deserialized = serializer.Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(stateXml))) as StartupState;
                        deserialized.Simulator = null;
                        deserialized.SimulatorConnected = false;
                        deserialized.DebriefingConnected = false;
                        deserialized.Ongoing = false;
                        deserialized.AppStarted = false;
                        var stream = new MemoryStream();
                        serializer.Serialize(stream, deserialized);
                        DaltaRixSettings.Default.StartupState = Encoding.UTF8.GetString(stream.ToArray());
                    }
                    catch 
                    { 
                        DaltaRixSettings.Default.StartupState = null;
                        Tools.Log.Info("Exception deserializing StartupState from config file");
                    }
                }

                // Persists either the rewritten text or the cleared setting before the connection
                // options are read.
                DaltaRixSettings.Default.Save();

                var fromConfigFile = false;

                bool avoidAutomaticConnectionDefined = false;
                bool avoidAutomaticConnection = false;
                try
                {
                    var settings = ConfigurationManager.AppSettings;
                    if (settings != null)
                    {
                        // The key don't have to be present
                        var s = settings["AvoidAutomaticConnection"];
                        // Only a case-insensitive "true" counts as true, but any non-empty value
                        // marks the key as defined. For example, "1" is defined and false.
                        if (!string.IsNullOrEmpty(s))
                        {
                            fromConfigFile = s.Equals("true", StringComparison.OrdinalIgnoreCase);
                            avoidAutomaticConnectionDefined = true;
                        }
                    }
                }
                catch
                {
                    Tools.Log.Info("Exception reading AvoidAutomaticConnection from app settings");
                }

                var avoidAutomaticConnectionDefinedRegistry = false;
                var avoidAutomaticConnectionRegistry = false;

                // Now check the same key in the registry
                try
                {
                    var info = InstallationManager.Instance.GetRunningInstallation();
                    if (info != null)
                    {
                        var s = info.GetProductRegistryEntry("AvoidAutomaticConnection");
                        if (!string.IsNullOrEmpty(s))
                        {
                            // The registry value counts only if bool.TryParse accepts it. "True"
                            // or "false" is therefore defined, while "yes" is treated as absent
                            // and the config value is used instead.
                            if (bool.TryParse(s, out avoidAutomaticConnectionRegistry))
                            {
                                // The key don't have to be present
                                avoidAutomaticConnectionDefinedRegistry = true;
                            }
                        }
                    }
                }
                catch
                {
                    Tools.Log.Info("Exception reading AvoidAutomaticConnection from registry");
                }

                // A defined registry value always wins. Otherwise the config value is used and
                // moved: it is written to the registry as "True" or "False", which TryParse reads
                // back on later runs, and removed from the exe config. Example: with no registry
                // entry and config "TRUE", connection is suppressed now and the registry holds
                // "True" from then on.
                if (!avoidAutomaticConnectionDefinedRegistry)
                {
                    avoidAutomaticConnectionRegistry = false;
                    if (avoidAutomaticConnectionDefined)
                    {
                        avoidAutomaticConnectionRegistry = fromConfigFile;
                        // Update the registry and remove it from exe.config
                        try
                        {
                            var info = InstallationManager.Instance.GetRunningInstallation();
                            if (info != null)
                            {
                                info.SetProductRegistryEntry("", "AvoidAutomaticConnection", fromConfigFile.ToString());
                                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                                config.AppSettings.Settings.Remove("AvoidAutomaticConnection");
                                config.Save();
                            }
                        }
                        catch
                        {
                            Tools.Log.Info("Exception moving AvoidAutomaticConnection from exe config to registry");
                        }
                    }
                }

                // Add extra check -  specified on commandline because some instructors tries to make 
                // automatic connections at startup and if that functionallity is switched of
                // via windows registry i get on my desk, but if it's switched of in configfile 
                // it is not obvious on surface what has beed done to break connection funktion
                if (avoidAutomaticConnectionRegistry)
                {
                    // Automatic connection is suppressed by stripping the simulator from stateXml,
                    // unless a "Connect:" argument on the command line asks for a connection
                    // explicitly.
                    if (!Environment.CommandLine.Contains("Connect:"))
                    {
                        try
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(StartupState));
                            var deserialized = serializer.Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(stateXml))) as StartupState;
                            deserialized.Simulator = null;
                            deserialized.SimulatorConnected = false;
                            deserialized.DebriefingConnected = false;
                            deserialized.Ongoing = false;
                            deserialized.AppStarted = false;
                            var stream = new MemoryStream();
                            serializer.Serialize(stream, deserialized);
                            stateXml = Encoding.UTF8.GetString(stream.ToArray());
                        }
                        catch
                        {
                            DaltaRixSettings.Default.StartupState = null;
                            Tools.Log.Info("Exception serializing the StartupState object while disabling automatic connection");
                        }
                    }
                }

                // Auto local connect ignores the stored state. It returns a new state whose
                // simulator host and enabled debriefing name are both the name from HostNameInfo.
                if (Tools.Tools.IsAutoLocalConnect)
                {
                    // Bug #34356 - PC Instructor generates exception
                    var bonname = HostNameInfo.GetBonjourAndAliveDataName();
                    return new StartupState
                    {
                        Simulator = new Simulator { Host = bonname },
                        Debriefing = new Debriefing { IsEnabled = true, Name = bonname }
                    };
                }

                // The run flags are reset again because stateXml may still be the unmodified text
                // with them set.
                if(!string.IsNullOrEmpty(stateXml))
                {
                    var state = Tools.Tools.FromXml<StartupState>(stateXml);
                    state.SimulatorConnected = false;
                    state.DebriefingConnected = false;
                    state.Ongoing = false;
                    state.AppStarted = false;
                    return state;
                }
            }
            catch (ConfigurationErrorsException ex)
            {
                // A ConfigurationErrorsException from the settings or config reads goes to the
                // static handler when one is set; otherwise it is only logged. Every caught case
                // falls through to return a default state.
                if (ConfigurationErrorsHandler != null)
                {
                    ConfigurationErrorsHandler.HandleConfigurationErrorsException(ex);
                }
                else
                {
                    Tools.Log.Info("Exception while loading StartupState and ConfigurationErrorsHandler is null");
                }
            }
            catch (Exception ex)
            {
                Tools.Log.Info(ex, "Loading the startup/connection state failed");
            }

            // If none found do a default one
            return new StartupState();
        }

        /// <summary>
        /// Writes the whole state, Simulator included, to the main setting; the next Load strips
        /// the simulator from it again.
        /// </summary>
        public static void Save(StartupState state)
        {
            try
            {
                var s = Tools.Tools.ToXml<StartupState>(state);
                DaltaRixSettings.Default.StartupState = s;
                DaltaRixSettings.Default.Save();

                // DoExpressStart is cleared only after the XML is built, and it is XmlIgnore, so
                // the stored text is unaffected either way.
                state.DoExpressStart = false;

                // Save it for express start
                if (state.Simulator != null && state.Debriefing != null && state.Profile != null)
                {
                    ExpressStartStateString = s;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers cannot tell whether the state
                // was stored.
                Tools.Log.Info(ex, "Saving the startup/connection state failed"); 
            }
        }        
        #endregion

        #region Interfaces
        public interface IConfigurationErrorsHandler
        {
            void HandleConfigurationErrorsException(ConfigurationErrorsException ex);
        }
        #endregion
    }
}
