namespace DaltaRix.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.3.0.0")]
    internal sealed partial class DaltaRixSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static DaltaRixSettings defaultInstance = ((DaltaRixSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new DaltaRixSettings())));
        
        public static DaltaRixSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RadiologyLastDir {
            get {
                return ((string)(this["RadiologyLastDir"]));
            }
            set {
                this["RadiologyLastDir"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MediaLastDir {
            get {
                return ((string)(this["MediaLastDir"]));
            }
            set {
                this["MediaLastDir"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LabsLastDir {
            get {
                return ((string)(this["LabsLastDir"]));
            }
            set {
                this["LabsLastDir"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ClientWarnings {
            get {
                return ((string)(this["ClientWarnings"]));
            }
            set {
                this["ClientWarnings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DisableableMessage {
            get {
                return ((string)(this["DisableableMessage"]));
            }
            set {
                this["DisableableMessage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StartupState {
            get {
                return ((string)(this["StartupState"]));
            }
            set {
                this["StartupState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentSimulators {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentSimulators"]));
            }
            set {
                this["RecentSimulators"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentDebriefers {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentDebriefers"]));
            }
            set {
                this["RecentDebriefers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentProfiles {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentProfiles"]));
            }
            set {
                this["RecentProfiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastProfileDir {
            get {
                return ((string)(this["LastProfileDir"]));
            }
            set {
                this["LastProfileDir"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustomMessageDialog {
            get {
                return ((string)(this["CustomMessageDialog"]));
            }
            set {
                this["CustomMessageDialog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentSelectedVirtualSimulators {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentSelectedVirtualSimulators"]));
            }
            set {
                this["RecentSelectedVirtualSimulators"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentSelectedProfiles {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentSelectedProfiles"]));
            }
            set {
                this["RecentSelectedProfiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentSelectedSimulators {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentSelectedSimulators"]));
            }
            set {
                this["RecentSelectedSimulators"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentSelectedDebriefers {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentSelectedDebriefers"]));
            }
            set {
                this["RecentSelectedDebriefers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ReconnectNetworks {
            get {
                return ((string)(this["ReconnectNetworks"]));
            }
            set {
                this["ReconnectNetworks"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeRequired {
            get {
                return ((bool)(this["UpgradeRequired"]));
            }
            set {
                this["UpgradeRequired"] = value;
            }
        }
    }
}
