/*
 * Wizard step where the user types or picks a simulator name or address and then connects. The
 * list of recent simulators is kept in application settings as Base64-encoded XML, one string per
 * simulator. The static load and save helpers read and rewrite that whole list on every call.
 * Start fills the name-keyed dictionary from settings, and Connect resolves the typed name against
 * it or builds a manual simulator, optionally saves it under a new name, then advances the wizard.
 * The auto-connect flag is kept in a product registry entry of the running installation.
 */
using Lleap.Ui.Base.Tools;
using DaltaRix.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DaltaRix.SimulatorDiscovery;
using DaltaRix.Wizard;
using System.Collections.Specialized;
using System.Configuration;
using Lleap.Common.Logger;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;
using System.Net;
using NetDataLib;
using Lleap.Ui.Base;
using System.Windows;
using UnifiedTools;
using System.Windows.Input;

namespace DaltaRix.Startup
{
    public class SelectSimulatorAdvViewModel : WizardStep
    {
        /// <summary>
        /// Cap applies only to entries without ManualItemWithName; named manual entries are neither
        /// counted nor trimmed.
        /// </summary>
        private const int MaxRecentSimulators = 10;

        private bool _saveConnectionChecked = false;
        public bool SaveConnectionChecked 
        { 
            get { return _saveConnectionChecked; } 
            set
            {
                _saveConnectionChecked = value;

                // Toggling the checkbox either way overwrites any text typed earlier with the
                // current Name.
                this.SaveConnectionText = Name;

                NotifyPropertyChanged(() => SaveConnectionChecked);
            }
        }

        private string _saveConnectionText = "";
        public string SaveConnectionText
        {
            get { return _saveConnectionText; }
            set
            {
                _saveConnectionText = value;

                NotifyPropertyChanged(() => SaveConnectionText);
            }
        }
        /// <summary>
        /// Keyed by simulator name; when the stored list holds duplicate names, only the first one
        /// in list order (the most recently saved) is kept here.
        /// </summary>
        private Dictionary<string, Simulator> recentNames = new Dictionary<string, Simulator>();

        public SelectSimulatorAdvViewModel(Lleap.EventHub.Handler.Services.LleapEventHubHandler.LleapEventHubHandlerService lleapEventHubHandlerService) : base(lleapEventHubHandlerService)
        {
            this.showAppTitle = false;
        }

        /// <summary>
        /// Returns an empty list rather than null when settings cannot be read.
        /// </summary>
        public static List<Simulator> LoadRecentSimulators()
        {
            StringCollection recentSimulatorsStringCollection = null;
            try
            {
                // The settings upgrade runs once; clearing the flag and saving keeps later calls
                // from repeating it.
                if (DaltaRixSettings.Default.UpgradeRequired)
                {
                    DaltaRixSettings.Default.Upgrade();

                    DaltaRixSettings.Default.UpgradeRequired = false;

                    DaltaRixSettings.Default.Save();
                }

                recentSimulatorsStringCollection = DaltaRixSettings.Default.RecentSimulators;
            }
            catch (ConfigurationErrorsException ce)
            {
                // After a configuration error the collection stays null, so the method falls
                // through to return an empty list.
                if( StartupState.ConfigurationErrorsHandler != null)
                {
                    StartupState.ConfigurationErrorsHandler.HandleConfigurationErrorsException(ce);
                }
                else
                {
                    Tools.Log.Info("Exception while in LoadRecentSimulators and ConfigurationErrorsHandler is null");
                }
                
            }

            XmlSerializer serializer = new XmlSerializer(typeof(Simulator));

            if (recentSimulatorsStringCollection == null)
            {
                return new List<Simulator>();
            }

            List<Simulator> retrieved = new List<Simulator>();

            foreach (string recentStr in recentSimulatorsStringCollection)
            {
                // Any entry that throws while being decoded, deserialized or read is dropped from
                // the result without logging.
                try
                {
                    using(var ms = new System.IO.MemoryStream(Convert.FromBase64String(recentStr)))
                    {
                        Simulator recent = serializer.Deserialize(ms) as Simulator;

                        // Manual entries get their detection source reset to ManualIP on every
                        // load.
                        if (recent.ManualItem || recent.ManualItemWithName)
                        {
                            recent.DetectionSource = DetectionSourceEnum.ManualIP;
                        }

                        retrieved.Add(recent);
                    }
                }
                catch { }
            }

            return retrieved;
        }

        /// <summary>
        /// Reloads from settings on each call and skips simulators with an empty name, because they
        /// cannot serve as dictionary keys.
        /// </summary>
        private void PopulateRecentSimulators()
        {
            List<Simulator> recentSimulators = LoadRecentSimulators();
            recentNames.Clear();
                
            foreach(Simulator recent in recentSimulators)
            {
                if (string.IsNullOrEmpty(recent.Name) == false)
                {
                    if( recentNames.ContainsKey(recent.Name) == false)
                    {
                        recentNames.Add(recent.Name , recent); 
                    }
                }
            }
            
            NotifyPropertyChanged(() => RecentNames);
        }

        public static void SaveRecentSimulator(Simulator recent, bool removeInsteadOfAdd = false)
        {
            List<Simulator> recentSimulators = LoadRecentSimulators();

            for (int i = 0; i < recentSimulators.Count; i++)
            {
                Simulator recentSim = recentSimulators[i];
                if (recentSim.Name == recent.Name || (!string.IsNullOrEmpty(recent.IP) && recentSim.IP == recent.IP))
                {
                    recentSimulators.RemoveAt(i);
                    break;
                }
            }

            if (removeInsteadOfAdd == false)
            {
                // A nameless simulator is not stored, although a matching older entry was still
                // removed above.
                if(string.IsNullOrEmpty(recent.Name) == false)
                {
                    recentSimulators.Insert(0, recent);
                }
            }

            // Only count the most recent ones
            int count = 0;

            foreach( Simulator sim in recentSimulators )
            {
                if( sim.ManualItemWithName == false )
                {
                    count++;
                }
            }

            // Each pass removes the last counted entry in the list, which is the oldest one.
            // Example: 12 counted entries give two passes that drop the last two.
            while(count > MaxRecentSimulators)
            {
                Simulator simToRemove = null;

                foreach (Simulator sim in recentSimulators)
                {
                    if (sim.ManualItemWithName == false)
                    {
                        simToRemove = sim; // the last one before it was found that we're to many
                    }
                }

                if(simToRemove != null)
                {
                    recentSimulators.Remove(simToRemove);
                }

                count--;
            }

            // Each entry is written as XML, then Base64, the same format LoadRecentSimulators
            // decodes; the whole collection replaces the old setting.
            XmlSerializer serializer = new XmlSerializer(typeof(Simulator));

            StringCollection recentSimulatorsStrings = new StringCollection();
            foreach(Simulator sim in recentSimulators)
            {
                var ms = new MemoryStream();
                serializer.Serialize(ms, sim);

                recentSimulatorsStrings.Add(Convert.ToBase64String(ms.ToArray()));
            }

            DaltaRixSettings.Default.RecentSimulators = recentSimulatorsStrings;

            DaltaRixSettings.Default.Save();
        }

        public override void Start(System.Threading.CancellationToken cancellationToken)
        {
            // The cancellation check comes after the only work, so cancelling skips nothing here.
            PopulateRecentSimulators();

            if (cancellationToken.IsCancellationRequested)
                return;
        }

        public bool ShowAutoConnectToLastSimulator
        {
            get
            {
                // The option is shown only when a running installation exists to store the choice.
                if( InstallationManager.Instance.GetRunningInstallation() == null )
                {
                    return false;
                };

                return true;
            }
        }
        
        /// <summary>
        /// Auto-connect is on unless the registry entry parses as true. Examples: missing or "abc"
        /// gives true, "True" gives false, and with no installation the getter also returns true.
        /// </summary>
        public bool AutoConnectToLastSimulator
        {
            get
            {
                var installInfo = InstallationManager.Instance.GetRunningInstallation();
                if( installInfo == null )
                {
                    return true; // If nothing,. we can just default to trying to auto-connect anyway
                };

                string avoidEntry = installInfo.GetProductRegistryEntry("AvoidAutomaticConnection");

                if (string.IsNullOrEmpty(avoidEntry))
                {
                    return true;
                }

                bool avoid = false; 
                if (bool.TryParse(avoidEntry, out avoid) == false)
                {
                    return true;
                }

                return avoid == false;
            }

            set
            {
                var installInfo = InstallationManager.Instance.GetRunningInstallation();
                if (installInfo != null)
                {
                    // The negated flag becomes "True" or "False", which bool.TryParse in the
                    // getter accepts; the write is ignored when no installation is found.
                    installInfo.SetProductRegistryEntry("", "AvoidAutomaticConnection", !value+"", true);
                }
            }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set     
            {
                // Setting an equal value returns early, so neither Name nor IsValidNameAndType
                // notifies.
                if (name == value)
                    return;

                name = value;

                this.NotifyPropertyChanged(() => Name);
                this.NotifyPropertyChanged(() => IsValidNameAndType);
            }
        }

        public bool IsValidNameAndType
        {
            get { return string.IsNullOrWhiteSpace(name) == false; }
        }

        public string[] RecentNames
        {
            // Builds a new array of the dictionary keys on each read.
            get
            {
                string[] result = new string[recentNames.Keys.Count];
                recentNames.Keys.CopyTo(result, 0);
                return result;
            }
        }

        public Simulator Simulator { get; set; }

        /// <summary>
        /// Does nothing unless Name has non-whitespace text. A matching recent simulator is reused
        /// and modified in place; otherwise a manual one with an unknown manikin is created. Only
        /// when the save box is checked is the simulator renamed to SaveConnectionText and stored
        /// as a named manual entry.
        /// </summary>
        private void Connect()
        {
            if (IsValidNameAndType == false)
            {
                return;
            }

            Simulator = null;

            foreach (Simulator sim in recentNames.Values)
            {
                if( sim.Name == Name )
                {
                    Simulator = sim;
                }
            }

            if (Simulator == null)
            {
                Simulator = CreateManualSimulator(Name , ManikinNameEnum.UnknownManikin , false);
            }

            if (SaveConnectionChecked == true)
            {
                Simulator.Name = SaveConnectionText;
            }

            Simulator.ManualItemWithName = SaveConnectionChecked;
                
            if( Simulator.ManualItemWithName == true)
            {
                SaveRecentSimulator(Simulator);
            }

            Next();
        }

        /// <summary>
        /// The name first goes into both Name and Host, and IsLocalSimEngine is computed from it
        /// before the IP check.
        /// </summary>
        public static Simulator CreateManualSimulator(string name, ManikinNameEnum specificManikin, bool connectToSimPadLinkbox)
        {
            Simulator sim = new Simulator
            {
                CanConnect = true,
                Name = name,
                Host = name,
                IsLocalSimEngine = NetDataLib.NetworkTools.IsLocalNameOrIP(name),
                ManualItem = true,
                ManualItemIsIP = false,
                IsSimPadLinkBox = connectToSimPadLinkbox,
                IsVirtual = false,
                ManikinType = specificManikin,
                DetectionSource = DetectionSourceEnum.ManualIP
            };

            IPAddress ipUnused;
            if (IPAddress.TryParse(sim.Host, out ipUnused) == true)
            {
                sim.IP = sim.Host;
                sim.Host = "";

                sim.ManualItemIsIP = true;
            }

            return sim;
        }

        /// <summary>
        /// Each pass removes one stored match and reloads the dictionary, repeating until no
        /// simulator with that name remains.
        /// </summary>
        private void RemoveAddress(string address)
        {
            Simulator sim = null;

            while (recentNames.TryGetValue(address, out sim))
            {
                SaveRecentSimulator(sim, true);
                PopulateRecentSimulators();
            }
        }

        public System.Windows.Input.ICommand ConnectCommand
        {
            get
            {
                // Each read of a command property returns a new RelayCommand instance.
                return new RelayCommand(o => this.Connect());
            }
        }


        public System.Windows.Input.ICommand BackCommand
        {
            get
            {
                return new RelayCommand(o => this.Back());
            }
        }

        public System.Windows.Input.ICommand RemoveAddressCommand
        {
            get
            {
                // The command parameter is expected to be a recent name string, used as the
                // dictionary key.
                return new RelayCommand(o => this.RemoveAddress(o as string));
            }
        }

    }
}
