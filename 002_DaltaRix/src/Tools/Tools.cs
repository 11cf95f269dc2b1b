/*
 * Static helpers shared across the application. They read and cache app.config switches, translate
 * enum values, keep most-recently-used lists in user settings, find and kill processes, relaunch
 * the program, run work on the UI thread, locate the server application folder, decide whether a
 * simulator may be reached over wireless, and map external manikin codes to ManikinNameEnum. Most
 * boolean switches are read from config on first access into nullable static fields and reused
 * after that. Restart relaunches the executable with ARG_IGNORE_EXISTING_PROCESS, so the new
 * instance's IsAlreadyRunning check ignores the old process while it is still exiting.
 * RunOnUIThread uses WindowDispatcher when one exists and otherwise falls back to the first open
 * Windows Forms form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Threading;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Configuration;
using System.Collections.Specialized;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using UnifiedTools;
using NetDataLib;

using DaltaRix.SimulatorDiscovery;
using DaltaRix.Startup;

namespace DaltaRix.Tools
{
    public static class Tools
    {
        /// <summary>
        /// Restart passes this as the first argument of the relaunched process. IsAlreadyRunning
        /// returns false at once when any command-line argument equals it exactly.
        /// </summary>
        public const string ARG_IGNORE_EXISTING_PROCESS = "/ignoreexistingprocess";

        public static bool IsError { get; set; } = false;
        /// <summary>
        /// This reference is captured when the class is first initialized, and GetAppSetting and
        /// GetAppSettingOrDefault read through it. GetBoolSetting and GetIntSetting go to
        /// ConfigurationManager.AppSettings directly, so replacing this field affects only the
        /// first pair.
        /// </summary>
        public static NameValueCollection AppSettings = ConfigurationManager.AppSettings;
        /// <summary>
        /// Each nullable switch stays null until its property is first read. From then on it holds
        /// the parsed config value for the rest of the process, so later edits to the config are
        /// not seen.
        /// </summary>
        static bool? listSimmonitorService = null;
        static bool? listLLEAPClientService = null;
        static bool? listSimPadService = null;

        private static bool? isInstructorApplication = null;
        /// <summary>
        /// This is computed during type initialization, so the enableInstructorMonitor config read
        /// happens as soon as any member of Tools is first touched. isInstructorApplication is
        /// declared above it, so that field is already null when this runs. The IsSDKApplication
        /// setter can replace the result.
        /// </summary>
        private static bool _isSDKApplication = (!Tools.IsPatientMonitor && !Tools.IsInstructorApplication);
        /// <summary>
        /// Maps a full type name to the resolved enum type for GetStringEnumFromInt. Only
        /// successful lookups are stored, so an unknown name triggers a fresh directory scan on
        /// every call.
        /// </summary>
        private static Dictionary<string, Type> _enumTypeMap = new Dictionary<string, Type>();

        /// <summary>
        /// Single-character marker that ReplaceNewLines puts in place of every kind of line break.
        /// </summary>
        private const string NewLine = "£";
        /// <summary>
        /// Upper bound on the length of each most-recently-used list that SaveRecent keeps.
        /// </summary>
        private const int MaxRecent = 10;

        /// <summary>
        /// Get the translation of the description attribute on an enum.
        /// </summary>
        /// <param name="value">The enum value to translate</param>
        /// <returns>The translation</returns>
        public static string GetDescription(this Enum value)
        {
            // value must be a single named member, because GetField looks the field up by the
            // ToString text. A combined flags value or an undefined number finds no field, and the
            // chain then fails with a NullReferenceException.
            DescriptionAttribute attribute = value.GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false)
                .SingleOrDefault() as DescriptionAttribute;

            // Translation is tried in up to three steps, each only if the previous result was null
            // or equal to its key. First comes the key TypeName_Member (Color.Red gives
            // "Color_Red"), then the bare member name, then the DescriptionAttribute text. The
            // result of the last lookup attempted is returned.
            string fullName = (value.GetType().Name + "_" + value);
            string result = UnifiedTranslation.Translator.Translate(fullName, false);
            if (result == null || result == fullName)
            {
                result = UnifiedTranslation.Translator.Translate(value.ToString(), false);
            }

            // The attribute step runs only when the member carries a DescriptionAttribute;
            // otherwise the second lookup's result is kept.
            if ((result == null || result == value.ToString()) && attribute != null)
            {
                result = UnifiedTranslation.Translator.Translate(attribute.Description, false);
            }

            return result;
        }

        /// <summary>
        /// Return a app settings in your App.config
        /// </summary>
        /// <typeparam name="T">The casting type of the returned setting</typeparam>
        /// <param name="settingName">Name of app setting</param>
        /// <param name="defaultValue">What should be returned if setting is not found</param>
        /// <returns>The value of the setting</returns>
        public static T GetAppSettingOrDefault<T>(string settingName, T defaultValue)
        {
            // A key that is present but cannot be converted to T, such as "abc" for int, is not
            // treated as missing. Convert.ChangeType throws a FormatException instead of returning
            // defaultValue.
            return (AppSettings[settingName] != null) ? GetAppSetting<T>(settingName) : defaultValue;
        }

        /// <summary>
        /// Return a app settings in your App.config
        /// </summary>
        /// <typeparam name="T">The casting type of the returned setting</typeparam>
        /// <param name="settingName">Name of app setting</param>
        /// <returns>The value of the setting or the default value of the specified type</returns>
        public static T GetAppSetting<T>(string settingName)
        {
            // Conversion goes through Convert.ChangeType, so T must be a type it supports, such as
            // primitives, string or DateTime. For example "42" with T = int gives 42, while a
            // missing key gives default(T), which is 0 or null.
            return (AppSettings[settingName] != null) ? (T)Convert.ChangeType(AppSettings[settingName], typeof(T)) : default(T);
        }

        /// <summary>
        /// Extract group from regular expression
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static string GetRegex(string page, string pattern)
        {
            // Group 0 always holds the whole match, so a count of 2 means the pattern defines
            // exactly one capture group. Patterns with no groups or several groups return null.
            Match m = Regex.Match(page, pattern);
            if (m.Groups.Count == 2)
                return m.Groups[1].Value;
            return null;
        }

        /// <summary>
        /// Helper method used to enumerate enums
        /// </summary>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public static List<Enum> GetNames(Type enumType)
        {
            List<Enum> resultTypes = new List<Enum>();
            // An enum's public static fields are exactly its named members, so each name is parsed
            // back to its value. Two names that share one numeric value put that value into the
            // list twice.
            FieldInfo[] fields = enumType.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (FieldInfo f in fields)
                resultTypes.Add((Enum)Enum.Parse(enumType, f.Name, true));
            return resultTypes;
        }

        /// <summary>
        /// Helper method to be able to omit specifying the type
        /// </summary>
        public static List<T> GetNames<T>()
        {
            // T is not constrained to an enum. Any other type reaches Enum.Parse with its own
            // public static fields and throws ArgumentException, and a type with no such fields
            // returns an empty list.
            Type enumType = typeof(T);
            List<T> resultTypes = new List<T>();
            FieldInfo[] fields = enumType.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (FieldInfo f in fields)
                resultTypes.Add((T)Enum.Parse(enumType, f.Name, true));
            return resultTypes;
        }

        public static bool ReadFile(string path, out byte[] data)
        {
            // data is cleared first, so every false return leaves it null, whether the file is
            // missing or reading throws. A file that is locked, or removed after the Exists check,
            // also returns false through the catch.
            data = null;
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                if (!File.Exists(path)) return false;
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    // Reads 4096 bytes at a time until Read returns 0 at end of file. A short read
                    // writes only that many bytes, and the loop continues.
                    byte[] buffer = new byte[4096];
                    int read = stream.Read(buffer, 0, buffer.Length);
                    while (read > 0)
                    {
                        memoryStream.Write(buffer, 0, read);
                        read = stream.Read(buffer, 0, buffer.Length);
                    }
                }
                data = memoryStream.ToArray();
            }
            catch (Exception) { return false; }
            return true;
        }

        public static bool IsRunning(List<string> checkProcessNames, out List<Process> runningProcesses)
        {
            // Works on a snapshot of all processes. Names are compared by exact, case-sensitive
            // ProcessName, which has no .exe extension, and the matching Process objects are
            // handed to the caller.
            Process[] procs = Process.GetProcesses();
            runningProcesses = new List<Process>();
            foreach (Process proc in procs)
                if (checkProcessNames.Contains(proc.ProcessName)) runningProcesses.Add(proc);
            return (runningProcesses.Count > 0);
        }




        public static bool IsAlreadyRunning(out List<int> pids)
        {
            pids = new List<int>();

            if (Environment.GetCommandLineArgs().Contains(ARG_IGNORE_EXISTING_PROCESS))
            {
                return false;
            }

            Process curProc = Process.GetCurrentProcess();

            if (curProc == null)
            {
                Log.Info("Unable to get current process");

                return false;
            }

            // Any process with the same name as this executable counts, and the current process is
            // excluded by comparing Ids below.
            Process[] runningProcesses = Process.GetProcessesByName(curProc.ProcessName);

            Log.Info("Current process id is : " + curProc.Id + ", looking for " + curProc.ProcessName);

            foreach (Process proc in runningProcesses)
            {
                if (curProc.Id != proc.Id)
                {
                    Log.Info("Old process is still running: {0} {1}", proc.Id, proc.ProcessName);
                    pids.Add(proc.Id);
                }
            }

            return (pids.Count > 0);
        }

        /// <summary>
        /// Returns true when every listed pid either could not be opened, was already gone, or
        /// exited within the wait. Each pid gets up to three kill-and-wait attempts of 10 seconds
        /// each, so one process that won't exit can hold the caller for about 30 seconds.
        /// </summary>
        public static bool KillProcesses(List<int> pids)
        {
            bool throwAwayProcess = false;
            bool anyLeftRunning = false;

            foreach (int pid in pids)
            {
                Log.Info("KillProcesses: {0}", pid);
                Process procToKill = null;
                // GetProcessById throws when the process has already exited.
                try { procToKill = Process.GetProcessById(pid); } catch (ArgumentException) { }
                // A pid whose process no longer exists is skipped and does not make the result
                // false.
                if (procToKill == null)
                {
                    Log.Info("Unable to get the process to kill");
                    continue;
                }
                for (int iRetry = 0; iRetry < 3; iRetry++)
                {

                    try
                    {
                        procToKill.Kill();
                    }
                    catch (System.InvalidOperationException ex)
                    {
                        // An InvalidOperationException from Kill is counted as success: the
                        // process is taken as already exited, so this pid does not count against
                        // the result.
                        throwAwayProcess = false;
                        Log.Info("Invalid Operation while killing process", ex.Message);
                        break;
                    }
                    catch
                    {
                        Log.Info("Exception while killing process, trying again...");
                    }

                    try
                    {
                        // If WaitForExit times out, the flag stays true and the loop calls Kill
                        // again. If the process exits in time, the flag is cleared and retries for
                        // this pid stop.
                        if (!procToKill.WaitForExit(10000))
                        {
                            Log.Info("Failed to kill process {0}", procToKill.Id);
                            throwAwayProcess = true;
                        }
                        else
                        {
                            Log.Info("Killed process: {0}", procToKill.Id);
                            throwAwayProcess = false;
                            break;
                        }
                    }
                    catch (Win32Exception win32)
                    {
                        Log.Info("Exception thrown for Win32 API", win32.Message);
                        throwAwayProcess = true;
                    }
                    catch (SystemException se)
                    {
                        Log.Info("System error", se.Message);
                        throwAwayProcess = true;
                    }
                    catch
                    {
                        Log.Info("Exception while waiting for process to exit.");
                        throwAwayProcess = true;
                    }

                }
                // The flag is overwritten on each attempt. A pid whose last attempt failed makes
                // the whole kill fail.
                anyLeftRunning |= throwAwayProcess;
            }

            return !anyLeftRunning;
        }

        public static bool TryKillLocalServer(string serverName = "ri_app")
        {
            bool success = false;
            // Returns false both when a devenv process is running and when no serverName process
            // exists. So false alone does not mean that a kill failed.
            if (Process.GetProcessesByName("devenv").Length == 0)
            {
                // No visual studio instances are running. Kill local process if any. Useful for testing against emulator
                Process[] localServers = Process.GetProcessesByName(serverName);
                List<int> procs = new List<int>();
                foreach (Process p in localServers) procs.Add(p.Id);
                if (procs.Count > 0)
                {
                    Log.Info("Local " + serverName + " process was still running!");
                    success = KillProcesses(procs);
                    // The 1.5-second pause follows only a successful kill; a failed kill returns
                    // at once.
                    if (success) Thread.Sleep(1500); // Wait after kill
                }
            }
            return success;
        }

        public static string ReplaceNewLines(string result)
        {
            if (result == null) return "";
            // "\r\n" must be replaced before the single characters, or one CRLF would become two
            // markers. For example "a\r\nb\nc" becomes "a£b£c".
            return result.Replace("\r\n", Tools.NewLine).Replace("\n", Tools.NewLine).Replace("\r", Tools.NewLine);
        }

        public static string ToXml<T>(T t) where T : class
        {
            // The output has no XML declaration and is indented. Line breaks inside values are
            // written as character entities, so they survive reading the XML back.
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.OmitXmlDeclaration = true;
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.NewLineHandling = NewLineHandling.Entitize;
            XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
            // default xsi and xsd namespace declarations to the root element.
            xmlSerializerNamespaces.Add("", "");

            XmlAttributeOverrides xmlAttributeOverrides = new XmlAttributeOverrides();

            // A new XmlSerializer is built on every call. T must be a public type with a
            // parameterless constructor, or building the serializer throws.
            XmlSerializer serializer = new XmlSerializer(typeof(T), xmlAttributeOverrides);

            StringWriter xml = new StringWriter();

            using (XmlWriter xmlw = XmlWriter.Create(xml, xmlWriterSettings))
                serializer.Serialize(xmlw, t, xmlSerializerNamespaces);
            return xml.ToString();
        }

        public static T FromXml<T>(string xml) where T : class
        {
            object value = null;
            // Malformed XML, or a root element that does not match T, makes Deserialize throw
            // InvalidOperationException. The final as-cast turns any result that is not a T into
            // null.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (XmlReader xmlr = XmlReader.Create(new StringReader(xml)))
                value = serializer.Deserialize(xmlr);
            return value as T;
        }

        public static void MessageBox(string message)
        {
            // The caption comes from ProgramName, which is null when the entry assembly has no
            // title attribute and no name was set.
            System.Windows.MessageBox.Show(message, ProgramName);
        }

        public static bool MessageBoxOkCancel(string message)
        {
            return (System.Windows.MessageBox.Show(message, ProgramName, System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK);
        }

        /// <summary>
        /// Chooses which of the four stored most-recently-used lists GetRecent and SaveRecent work
        /// on.
        /// </summary>
        public enum RecentType
        {
            SelectedVirtualSimulators,
            SelectedSimulators,
            SelectedDebriefers,
            SelectedProfiles
        }

        public static Dictionary<string, int> GetRecent(RecentType recentType)
        {
            StringCollection collection;
            switch (recentType)
            {
                case RecentType.SelectedVirtualSimulators: collection = DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedVirtualSimulators; break;
                case RecentType.SelectedSimulators: collection = DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedSimulators; break;
                case RecentType.SelectedDebriefers: collection = DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedDebriefers; break;
                case RecentType.SelectedProfiles: collection = DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedProfiles; break;
                default: return null; // RecentType == unknown type
            }
            // A setting that was never saved comes back null and gives an empty dictionary. null
            // is returned only for an unmapped RecentType.
            if (collection == null) collection = new StringCollection();
            Dictionary<string, int> recents = new Dictionary<string, int>();
            int number = 0;
            // Each value is the entry's position in the stored list, with 0 the most recent
            // because SaveRecent inserts at the front. For example [B, A, C] gives {B:0, A:1,
            // C:2}. A stored list that repeats a string would make Dictionary.Add throw
            // ArgumentException.
            foreach (string s in collection) recents.Add(s, number++);
            return recents;
        }

        public static void SaveRecent(RecentType recentType, string recent)
        {
            StringCollection collection;
            switch (recentType)
            {
                default: return; // RecentType == unknown type. MeansError!
                case RecentType.SelectedVirtualSimulators: collection = DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedVirtualSimulators; break;
                case RecentType.SelectedSimulators: collection = DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedSimulators; break;
                case RecentType.SelectedDebriefers: collection = DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedDebriefers; break;
                case RecentType.SelectedProfiles: collection = DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedProfiles; break;
            }
            // Entries move to the front: an existing entry is removed before it is inserted again,
            // so it appears once. Saving A into [B, A, C] gives [A, B, C], and a new entry added
            // to a full list of 10 pushes the oldest off the end.
            if (collection == null) collection = new StringCollection();
            else if (collection.Contains(recent)) collection.Remove(recent);

            collection.Insert(0, recent);
            while (collection.Count > MaxRecent) collection.RemoveAt(collection.Count - 1);

            // The collection is assigned back to the setting because it may be a new instance
            // created above. Save then writes every DaltaRixSettings value to the settings store,
            // not just this list.
            switch (recentType)
            {
                default: return; // RecentType == unknown type. MeansError!
                case RecentType.SelectedVirtualSimulators: DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedVirtualSimulators = collection; break;
                case RecentType.SelectedSimulators: DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedSimulators = collection; break;
                case RecentType.SelectedDebriefers: DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedDebriefers = collection; break;
                case RecentType.SelectedProfiles: DaltaRix.Properties.DaltaRixSettings.Default.RecentSelectedProfiles = collection; break;
            }
            DaltaRix.Properties.DaltaRixSettings.Default.Save();
        }

        public static void UpdateDropDownWidth(ComboBox combo)
        {
            // The Graphics object is used only to measure text in the combo's own font, and it is
            // disposed at the end.
            System.Drawing.Graphics g = combo.CreateGraphics();

            float maxWidth = 0;
            foreach (var item in combo.Items)
            {
                // Items may be WPF ComboBoxItem instances, whose visible text is their Content, or
                // plain objects, which are measured by their ToString.
                string text = (item is System.Windows.Controls.ComboBoxItem) ? (item as System.Windows.Controls.ComboBoxItem).Content.ToString() : item.ToString();
                maxWidth = Math.Max(maxWidth, g.MeasureString(text, combo.Font).Width);
            }
            maxWidth += 20; // For the vertical scrollbar that is always visible
            // decimal.Round with no mode rounds halves to the even number, so 120.5 becomes 120
            // and 121.5 becomes 122. The width is then capped at the working area of the screen
            // that shows the combo.
            int width = (int)decimal.Round((decimal)maxWidth, 0);
            if (width > Screen.GetWorkingArea(combo).Width) width = Screen.GetWorkingArea(combo).Width;
            combo.DropDownWidth = width;
            g.Dispose();
        }

        public static bool IsListSimmonitorService
        {
            get
            {
                if (listSimmonitorService == null)
                {
                    // GetBoolSetting maps a missing key to false, so an absent setting is cached
                    // as false and is not looked up again.
                    listSimmonitorService = GetBoolSetting("listSimmonitorService");
                }
                return (bool)listSimmonitorService;
            }
        }

        public static bool IsListLLEAPClientService
        {
            get
            {
                if (listLLEAPClientService == null)
                {
                    listLLEAPClientService = GetBoolSetting("listLLEAPClientService");
                }
                return (bool)listLLEAPClientService;
            }
        }

        public static bool IsListSimPadService
        {
            get
            {
                if (listSimPadService == null)
                {
                    listSimPadService = GetBoolSetting("listSimPadService");
                }
                return (bool)listSimPadService;
            }
        }

        public static bool IsInstructorApplication
        {
            get
            {
                if (isInstructorApplication == null)
                {
                    // IsPatientMonitor depends on this cached field as well as on a direct config
                    // lookup of the same key.
                    isInstructorApplication = GetBoolSetting("enableInstructorMonitor");
                }
                return (bool)isInstructorApplication;
            }
        }

        public static bool IsPatientMonitor
        {
            get
            {
                // Outcomes: in instructor mode the result is false, and if the
                // enableInstructorMonitor key is missing it is also false. With the key present
                // and any value other than "true" in any case, it is true. Reaching the last
                // branch means IsInstructorApplication was false, which also means the field has
                // been filled, so the cast there cannot fail.
                if (IsInstructorApplication)
                {
                    return false;
                }
                else if (System.Configuration.ConfigurationManager.AppSettings["enableInstructorMonitor"] == null)
                {
                    // instructor monitor not specified in appconfig means it's a patient monitor
                    return false;
                }
                else
                {
                    // legable instruc2r monitor present, testing this to see if it's false. Meaning it's a patient monitor
                    return ((bool)isInstructorApplication == false);
                }
            }
        }


        public static bool AllowStartingVirtualSimulator
        {
            get
            {
                // This value is not cached. Outside instructor mode, each read checks in order
                // that the allowStartingVirtualSimulator key exists, that the simulation
                // application installation reports Installed, and that the setting equals "true".
                // The installation query runs only when the key exists.
                if (IsInstructorApplication) return true;
                if (System.Configuration.ConfigurationManager.AppSettings["allowStartingVirtualSimulator"] == null) return false;

                InstallationProductInfo installationProductInfoSimAppLap = InstallationManager.Instance.GetInstallation(InstallationManager.InstallationEnum.SimulationApplication);
                if (!installationProductInfoSimAppLap.Installed) return false;

                return GetBoolSetting("allowStartingVirtualSimulator");
            }
        }

        /// <summary>
        /// Starts as the value computed at type initialization; the setter replaces it for the rest
        /// of the process.
        /// </summary>
        public static bool IsSDKApplication
        {
            get { return _isSDKApplication; }
            set { _isSDKApplication = value; }
        }

         public static bool IsAutoLocalConnect
        {
            get
            {
                if (autoLocalConnect == null)
                {
                    autoLocalConnect = GetBoolSetting("AutoLocalConnect");
                }
                return (bool)autoLocalConnect;
            }
        }

        /// <summary>
        /// Backing cache for IsAutoLocalConnect, declared after the property. It starts as null, so
        /// its position among the static fields does not matter.
        /// </summary>
        static bool? autoLocalConnect = null;

        public static bool GetBoolSetting(string settingString)
        {
            string boolean = System.Configuration.ConfigurationManager.AppSettings[settingString];

            // Only the text "true", in any letter case, counts. "1", "yes", an empty string or a
            // missing key all give false.
            return (boolean != null && boolean.Length > 0 && boolean.ToLower() == "true") ? true : false;
        }

        public static int GetIntSetting(string settingString, int defaultValue)
        {
            int value;
            // int.TryParse rejects null, empty or non-numeric text, so a missing key or a value
            // like "12a" returns defaultValue. Parsing follows the current culture's number
            // format.
            if (int.TryParse(System.Configuration.ConfigurationManager.AppSettings[settingString], out value))
            {

                return value;
            }

            return defaultValue;
        }

        public static void UpdateUICulture()
        {
            // The calling thread is captured before the switch, because inside the lambda
            // CurrentThread is the UI thread. The net effect copies the UI thread's
            // CurrentUICulture onto the caller. With no dispatcher and no open form, nothing runs.
            var parentThread = System.Threading.Thread.CurrentThread;
            DaltaRix.Tools.Tools.RunOnUIThread(new Action(() => parentThread.CurrentUICulture =
                                    System.Threading.Thread.CurrentThread.CurrentUICulture));
        }

        public static string GetStringEnumFromInt(int value, string typeName)
        {
            Type enumType = null;

            // The "./" search path is relative to the process's current directory, not the
            // executable's folder. Each DLL there is loaded with Assembly.LoadFrom until one
            // defines typeName, and files that fail to load are passed over.
            if (!_enumTypeMap.TryGetValue(typeName, out enumType))
            {
               //probably didn't exits so try to find the name by looking for dll files and then loading up all files and looking for the type name
                string[] dllFiles = System.IO.Directory.GetFiles(@"./","*.dll");
                foreach(var dllFile in dllFiles)
                {
                    try
                    {
                        var assembly = System.Reflection.Assembly.LoadFrom(dllFile);
                        if (assembly != null)
                        {
                            var foundType = assembly.GetType(typeName);
                            // A match needs both a non-null GetType result and a full name equal
                            // to typeName.
                            if (foundType != null && foundType.FullName.Equals(typeName))
                            {
                                enumType = foundType;
                                _enumTypeMap[typeName] = enumType;
                                break;
                            }
                        }

                    }
                    catch
                    {
                        // Not all files, nor directories will load properly. Therefore we need to catch the exceptions and silently move on
                    }

                }

            }
            if (enumType != null)
            {
                // Enum.ToObject accepts numbers outside the declared members, and their ToString
                // is then just the digits, so 7 gives "7". A resolved type that is not an enum
                // makes Enum.ToObject throw ArgumentException.
                object enumValue = Enum.ToObject(enumType, value);
                if (enumValue != null)
                {
                    return enumValue.ToString();
                }

            }

            // Returned only when no loadable DLL in the directory defines typeName.
            return "Unknown enum";
        }

        public static string ProgramName
        {
            get
            {
                // A null title is not cached, so an entry assembly without AssemblyTitleAttribute
                // is scanned again on every read. A value given to the setter takes precedence
                // over the attribute.
                if (_programName != null) return _programName;
                foreach (object attribute in Assembly.GetEntryAssembly().GetCustomAttributes(true))
                {
                    if (attribute is AssemblyTitleAttribute)
                    {
                        _programName = (attribute as AssemblyTitleAttribute).Title;
                        break;
                    }
                }
                return _programName;
            }
            set { _programName = value; }
        }
        private static string _programName;


        // Based on the specified manikin type we need to form a command line whereby to invoke a virtual manikin with the specified type
        // This method is called when starting - and restarting the SimulatorVirtual.
        public static string GetVirtualManikinTypeCommandLine(ManikinNameEnum type, VirtualSimulator virtualSimulator)
        {
            // For features [A, B] and a known type X, the result is the quoted text
            // VirtualFeatures:A;B, a space, then VirtualManikin: manikinmode:X. Without features
            // the string starts directly with VirtualManikin:.
            string virtualFeatures = "";
            if (virtualSimulator != null && virtualSimulator.Features != null && virtualSimulator.Features.Count > 0)
            {
                virtualFeatures = "\"" + "VirtualFeatures:" + string.Join(";", virtualSimulator.Features) + "\" ";
            }

            string commandlineArgument = "";
            if (type != ManikinNameEnum.UnknownManikin)
            {
                commandlineArgument = virtualFeatures + "VirtualManikin: manikinmode:" + type.ToString();
            }
            else
            {
                // UnknownManikin is never passed through; a fixed default mode name is used in its
                // place.
                commandlineArgument = virtualFeatures + "VirtualManikin: manikinmode:SimMan3G";
            }

            return commandlineArgument;
        }

        const string CLIENT_BUILD_DIRECTORY = @"lleap-simplay\SimPlayClientBuild";
        const string SERVER_BUILD_DIRECTORY = @"_libraries\SimPlayServerBuild";

        public static string getServerAppDirectory()
        {
            // CodeBase is a file URI. Its directory is taken and six characters, the length of
            // "file:/", are cut from the front to leave a local path. Candidates are then tried in
            // order: a ServerApplication folder beside the assembly's folder, then the
            // CLIENT_BUILD_DIRECTORY layout, then a debug or release build layout.
            string serverFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).Substring("file:/".Length);

            if (serverFilePath != "")
            {
                string tryServerAppPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(serverFilePath), "ServerApplication");
                if (System.IO.Directory.Exists(tryServerAppPath))
                {
                    serverFilePath = System.IO.Path.Combine(tryServerAppPath, "ri");
                }
                else if (serverFilePath.Contains(CLIENT_BUILD_DIRECTORY))     // Special case for lleap-simplay
                {
                    // Contains the CLIENT_BUILD_DIRECTORY path so check if SERVER_BUILD_DIRECTORY exists (starting project)
                    serverFilePath = serverFilePath.Substring(0, serverFilePath.IndexOf(CLIENT_BUILD_DIRECTORY));
                    // Everything from CLIENT_BUILD_DIRECTORY onward is dropped.
                    // SERVER_BUILD_DIRECTORY is appended to the remaining root, which still ends
                    // in the backslash just before the cut, and then "ri" is added.
                    serverFilePath += SERVER_BUILD_DIRECTORY;
                    serverFilePath = System.IO.Path.Combine(serverFilePath, "ri");
                }
                else if (serverFilePath.ToLower().Contains("debug") || serverFilePath.ToLower().Contains("release"))
                {
                    // The root is the text before the matching application folder marker. If none
                    // of the three markers match, tryServerAppPath still holds the
                    // ServerApplication candidate from above, and _libraries is appended to that.
                    if (serverFilePath.Contains(@"\SapsClient"))
                    {
                        tryServerAppPath = serverFilePath.Substring(0, serverFilePath.IndexOf(@"\lleap-simplay\SapsClient"));
                    }
                    else if(serverFilePath.Contains(@"\InstructorApplication"))
                    {
                        tryServerAppPath = serverFilePath.Substring(0, serverFilePath.IndexOf(@"\lleap-simplay\InstructorApplication"));
                    }
                    else if (serverFilePath.Contains(@"\PatientMonitorApplication"))
                    {
                        tryServerAppPath = serverFilePath.Substring(0, serverFilePath.IndexOf(@"\PatientMonitorApplication"));
                    }
                    tryServerAppPath = System.IO.Path.Combine(tryServerAppPath, @"_libraries");
                    // A path that contains "debug" anywhere, in any case, picks the debug folder
                    // even if it also contains "release". The candidate replaces serverFilePath
                    // only if the folder exists.
                    if (serverFilePath.ToLower().Contains("debug"))
                    {
                        tryServerAppPath = System.IO.Path.Combine(tryServerAppPath, "ri", "debug");
                    }
                    else
                    {
                        tryServerAppPath = System.IO.Path.Combine(tryServerAppPath, "ri", "release");
                    }
                    if (System.IO.Directory.Exists(tryServerAppPath))
                    {
                        serverFilePath = tryServerAppPath;
                    }


                }
            }

            // ServerApp is not located from assembly
            if(!System.IO.File.Exists(System.IO.Path.Combine(serverFilePath, "ri_app.exe")))
            {
                // Special case used for sims, where library is embedded in client build
                InstallationProductInfo installationProductInfoSimAppLap = InstallationManager.Instance.GetInstallation(InstallationManager.InstallationEnum.SimulationApplication);
                // This fallback applies whenever the chosen folder lacks ri_app.exe, even if an
                // earlier branch already picked an existing folder. The installation path replaces
                // the choice only when the simulation application reports Installed.
                if (installationProductInfoSimAppLap.Installed)
                {
                    serverFilePath = System.IO.Path.Combine(installationProductInfoSimAppLap.InstallPath, "ServerApplication", "ri");
                }
            }

            // Callers get an empty string when no candidate directory exists. Only the directory's
            // existence is checked, so a returned folder is not guaranteed to contain ri_app.exe.
            if (!System.IO.Directory.Exists(serverFilePath))
            {
                serverFilePath = "";
            }
            return serverFilePath;
        }

        public delegate void OnRestart();

        /// <summary>
        /// Holds a single callback. SetOnRestartDelegate replaces any previous callback rather than
        /// adding to it, and passing null clears it.
        /// </summary>
        static OnRestart onRestart;

        public static void SetOnRestartDelegate(OnRestart func)
        {
            onRestart = func;
        }

        // If application uses single instance manager, please remove/update restart code for single instance manager
        public static void Restart()
        {
            if(onRestart != null)
            {
                // The callback runs synchronously on the caller's thread, followed by a one-second
                // pause before the relaunch.
                onRestart.Invoke();
                Thread.Sleep(1000);
            }
            
            Log.Info("Restarting application");

            string[] args = Environment.GetCommandLineArgs();

            string app = args[0];
            // args[0] is the program path. Every argument equal to it, normally just the first,
            // becomes ARG_IGNORE_EXISTING_PROCESS, and each other argument is wrapped in quotes.
            // For example [app.exe, -x] starts app.exe with /ignoreexistingprocess "-x".
            string[] quotedArgsWithProcTest = args.Select(arg => 
            {
                if (arg == app)
                {
                    return ARG_IGNORE_EXISTING_PROCESS;
                }

                return "\"" + arg + "\"";
            }).ToArray();

            Process.Start(app, string.Join(" ", quotedArgsWithProcTest));
            // Kill ends the current process at once, so no finally blocks or shutdown handlers run
            // after the new process is started.
            Process.GetCurrentProcess ().Kill ();
        }

        /// <summary>
        /// An IEqualityComparer built from delegates, for APIs such as Distinct or a Dictionary
        /// that take a comparer. Equals and GetHashCode simply call the given functions.
        /// </summary>
        public class LambdaComparer<T> : IEqualityComparer<T>
        {
            private readonly Func<T, T, bool> lambdaComparer;
            private readonly Func<T, int> lambdaHash;

            /// <summary>
            /// Uses a constant hash of 0, so every item lands in the same bucket. Hash-based
            /// operations then call Equals against each stored item, which gives correct results
            /// but takes linear time per lookup.
            /// </summary>
            public LambdaComparer(Func<T, T, bool> lambdaComparer) :
                this(lambdaComparer, o => 0)
            {
            }

            /// <summary>
            /// A custom hash must return equal values for any two items that the comparer calls
            /// equal. Otherwise hash-based collections treat those items as different.
            /// </summary>
            public LambdaComparer(Func<T, T, bool> lambdaComparer, Func<T, int> lambdaHash)
            {
                if (lambdaComparer == null)
                    throw new ArgumentNullException("lambdaComparer");
                if (lambdaHash == null)
                    throw new ArgumentNullException("lambdaHash");

                this.lambdaComparer = lambdaComparer;
                this.lambdaHash = lambdaHash;
            }

            public bool Equals(T x, T y)
            {
                return lambdaComparer(x, y);
            }

            public int GetHashCode(T obj)
            {
                return lambdaHash(obj);
            }
        }

        /// <summary>
        /// Runs synchronously: Dispatcher.Invoke and Control.Invoke both block the caller until the
        /// action finishes on the UI thread. The WPF dispatcher is used first, then the first open
        /// Windows Forms form; with neither, the action is dropped without error.
        /// </summary>
        public static void RunOnUIThread(Action action, params object[] args)
        {
            if (WindowDispatcher != null && action != null)
            {
                WindowDispatcher.Invoke(action, args);
            }
            else if(Application.OpenForms != null && Application.OpenForms.Count > 0)
            {
                Application.OpenForms[0].Invoke(action, args);
            }
        }

        /// <summary>
        /// args become the delegate's arguments, so their count and types must match T. The same
        /// dispatcher-then-form fallback applies.
        /// </summary>
        public static void RunOnUIThread<T>(Action<T> action, params object[] args)
        {
            if (WindowDispatcher != null && action != null)
            {
                WindowDispatcher.Invoke(action, args);
            }
            else if (Application.OpenForms != null && Application.OpenForms.Count > 0)
            {
                Application.OpenForms[0].Invoke(action, args);
            }
        }

        /// <summary>
        /// Same as above with two arguments, which must match T and U in order.
        /// </summary>
        public static void RunOnUIThread<T, U>(Action<T, U> action, params object[] args)
        {
            if (WindowDispatcher != null && action != null)
            {
                WindowDispatcher.Invoke(action, args);
            }
            else if (Application.OpenForms != null && Application.OpenForms.Count > 0)
            {
                Application.OpenForms[0].Invoke(action, args);
            }
        }

        private static Dispatcher _windowDispatcher = null;

        /// <summary>
        /// An explicitly set dispatcher wins. Setting null restores the fallback to the current WPF
        /// Application's dispatcher, and without a WPF application the getter returns null.
        /// </summary>
        public static Dispatcher WindowDispatcher
        {
            get 
            {
                if (_windowDispatcher != null)
                    return _windowDispatcher;

                if (System.Windows.Application.Current != null)
                    return System.Windows.Application.Current.Dispatcher;

                return null;
            }

            set { _windowDispatcher = value; }
        }


        /// <summary>
        /// Based on the input simulator's info and application configuration, determines 
        /// if using wireless is possible
        /// </summary>
        /// <param name="simulator"></param>
        /// <returns></returns>
        public static bool CheckAllowWireless(Simulator simulator)
        {
            // The checks run in order, and each early exit allows wireless. The only path that
            // returns false is a matching IPv4 interface of type Wireless80211 whose own unicast
            // addresses do not include simulator.IP.
            Log.Info("CheckAllowWireless Name: {0}, InterfaceIndex: {1}, ManikinType: {2}", simulator.Name, simulator.InterfaceIndex, simulator.ManikinType);
            
            // Check if settings file allows for any wireless type
            if(AllowAnyWireless)
            {
                Log.Info("--> Allow due to app.config flag");
                return true;
            }

            // If interface index is 0, that means it's an older simulator discovery and we don't know anything
            if(!Simulator.IsValidInterfaceIndex(simulator.InterfaceIndex))
            {
                Log.Info("--> Allow due to interface index out of range");
                return true;
            }

            // If manikin type is unkown, its risky to not allow. The worst thing that can happen is
            // that communication is not through proper wired interface
            if (simulator.ManikinType == ManikinNameEnum.UnknownManikin)
            {
                Log.Info("--> Allow because manikin type is null");
                return true;
            }

            // Nice exceptions for simmom and simman3g in which we have special cases
            ManikinNameEnum manikin = simulator.ManikinType;
            if (Startup.ManikinNameLists.SimMomSimulators.Contains(manikin)
                || Startup.ManikinNameLists.SimMan3GSimulators.Contains(manikin))
            {
                Log.Info("--> Allow because of allowed manikin type");
                return true;
            }

            // Default case we allow wireless, but process the input network interface index.
            foreach (NetworkInterface iface in NetworkInterface.GetAllNetworkInterfaces())
            {
                IPv4InterfaceProperties ipv4props = NetworkTools.GetIPv4PropFromInterface(iface);
                if(ipv4props == null)
                {
                    Log.Info("Skipped non IPv4 interface {0} of type {1}", iface.Name, iface.NetworkInterfaceType);
                    continue;
                }

                int ipv4index = ipv4props.Index;

                Log.Info("Network interface {0} of type {1} has index {2}", iface.Name, iface.NetworkInterfaceType, ipv4index);

                if (ipv4index == simulator.InterfaceIndex)
                {
                    // If this is a wireless interface. We can still allow if devices are on the same subnet.
                    if (iface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    {
                        foreach(UnicastIPAddressInformation unicast in iface.GetIPProperties().UnicastAddresses)
                        {
                            // The address strings are compared for exact equality with the
                            // simulator's IP. So the target counts as local only if its IP is one
                            // of this interface's own addresses.
                            if(unicast.Address.ToString().Equals(simulator.IP))
                            {
                                Log.Info("--> Allowed because the target IP exists on the interface we communicate through (so it's local)");
                                return true;
                            }
                        }

                        Log.Info("--> Not allowed because we are connected through a wireless interface");
                        return false;
                    }

                    Log.Info("--> Allowed because we are connected through a non-wireless interface");
                    return true;
                }
            }

            // When no interface has the given index, for example because it was removed after
            // discovery, wireless is still allowed.
            Log.Info("--> Allow even though interface was not found");
            return true;
        }

        static bool? allowAnyWireless = null;
        internal static bool AllowAnyWireless
        {
            get
            {
                if (allowAnyWireless == null)
                {
                    allowAnyWireless = GetBoolSetting("AllowAnyWireless");
                }
                return (bool)allowAnyWireless;
            }
        }

        static bool? usePolling = null;
        /// <summary>
        /// The setter replaces the cached value for the rest of the process, so the config is no
        /// longer read after that.
        /// </summary>
        public static bool UsePolling
        {
            get
            {
                if (usePolling == null)
                {
                    usePolling = GetBoolSetting("usePolling");
                }
                return (bool)usePolling;
            }
            set { usePolling = value; }
        }



        public static ManikinNameEnum GetManikinTypeFromSimPadInt(int a_SimPadManikintype)
        {
            // The int is cast to the enum without a range check. Any value not listed, including
            // numbers outside SimPadManikinType, falls to the default and gives UnknownManikin.
            // SIM_NEW_B and SIM_NEW_B_ADV both map to the same ManikinNameEnum value.
            switch ((Startup.SimPadManikinType)a_SimPadManikintype)
            {
                case (Startup.SimPadManikinType.SimBaby2):
                    return ManikinNameEnum.SimBaby2;
                case (Startup.SimPadManikinType.SimNewB2):
                    return ManikinNameEnum.SimNewB2;
                case (Startup.SimPadManikinType.P77):
                    return ManikinNameEnum.P77;
                case (Startup.SimPadManikinType.MCK_BASIC):
                    return ManikinNameEnum.MCKellyBasic;
                case (Startup.SimPadManikinType.MCK_ADULT_MALE):
                    return ManikinNameEnum.MCKellyAdv;
                case (Startup.SimPadManikinType.MCK_ADULT_FEMALE):
                    return ManikinNameEnum.NursingAnne;
                case (Startup.SimPadManikinType.MCK_CHILD):
                    return ManikinNameEnum.MCKid;
                case (Startup.SimPadManikinType.MCK_INFANT):
                    return ManikinNameEnum.NursingBaby;
                case (Startup.SimPadManikinType.RA_SIM):
                    return ManikinNameEnum.RASim;
                case (Startup.SimPadManikinType.SIM_JUNIOR):
                    return ManikinNameEnum.SimJunior;
                case (Startup.SimPadManikinType.SIM_JUNIOR2):
                    return ManikinNameEnum.SimJunior2;
                case (Startup.SimPadManikinType.SIM_MOM):
                    return ManikinNameEnum.SimMomGroup;
                case (Startup.SimPadManikinType.MAMA_ANNE):
                    return ManikinNameEnum.MamaAnne;
                case (Startup.SimPadManikinType.SIMMAN3G):
                    return ManikinNameEnum.SimMan3G;
                case (Startup.SimPadManikinType.SIMMAN3G_TRAUMA):
                    return ManikinNameEnum.SimMan3GTrauma;
                case (Startup.SimPadManikinType.SIMMAN3G_MYSTIC):
                    return ManikinNameEnum.SimMan3GMystic;
                case (Startup.SimPadManikinType.SIMMAN3G_ESSENTIAL):
                    return ManikinNameEnum.SimMan3GEssential;
                case (Startup.SimPadManikinType.SIMMAN3G_ESSENTIAL_BLEEDING):
                    return ManikinNameEnum.SimMan3GEssentialBleeding;
                case (Startup.SimPadManikinType.SIMMAN_ALS):
                    return ManikinNameEnum.SimManALS;
                case (Startup.SimPadManikinType.ADV_SKILLTRAINER):
                    return ManikinNameEnum.RAAdvSkillTrainer;
                case (Startup.SimPadManikinType.SIM_NEW_B):
                case (Startup.SimPadManikinType.SIM_NEW_B_ADV):
                    return ManikinNameEnum.SimNewB;
                case (Startup.SimPadManikinType.BP_TRAINER):
                    return ManikinNameEnum.BPTrainer;
                case (Startup.SimPadManikinType.ECG_TRAINER):
                    return ManikinNameEnum.ECGTrainer;
                case (Startup.SimPadManikinType.SOUNDS_TRAINER):
                    return ManikinNameEnum.SoundsTrainer;
                case (Startup.SimPadManikinType.PREMATURE_ANNE):
                    return ManikinNameEnum.PrematureAnne;
                case (Startup.SimPadManikinType.NOT_DEFINED):
                default:
                    return ManikinNameEnum.UnknownManikin;
            }
        }

        public static ManikinNameEnum GetManikinTypeFromBLEProductID(LLEAPGattClient.BLEDevice.BluetoothProductID id)
        {
            // Unlisted product ids return UnknownManikin rather than throwing. This table and the
            // SimPad table are separate, so each builds its own mapping onto ManikinNameEnum.
            switch (id)
            {
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Premature_Anne:
                    return ManikinNameEnum.PrematureAnne;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Sim_Mom_Group:
                    return ManikinNameEnum.SimMomGroup;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Sim_Junior:
                    return ManikinNameEnum.SimJunior;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Sim_Junior2:
                    return ManikinNameEnum.SimJunior2;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Sim_New_B:
                    return ManikinNameEnum.SimNewB;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.RASim_Model:
                    return ManikinNameEnum.RASim;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.RA_Adv_Skill_Trainer:
                    return ManikinNameEnum.RAAdvSkillTrainer;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Sim_Man_ALS:
                    return ManikinNameEnum.SimManALS;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Sim_Baby_Dynamic:
                    return ManikinNameEnum.SimBaby2;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Sim_Newb_Dynamic:
                    return ManikinNameEnum.SimNewB2;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Nursing_Anne_Adult:
                    return ManikinNameEnum.MCKellyAdv;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Nursing_Anne_Start:
                    return ManikinNameEnum.MCKellyBasic;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Nursing_Kid:
                    return ManikinNameEnum.MCKid;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Nursing_Anne_Simple_Bluetooth:
                    return ManikinNameEnum.NursingAnne;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Nursing_Kid2:
                    return ManikinNameEnum.NursingKid;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Nursing_Baby_Preemie:
                    return ManikinNameEnum.NursingBaby;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.P77_Bluetooth_Model:
                    return ManikinNameEnum.P77;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.Sounds_Trainer:
                    return ManikinNameEnum.SoundsTrainer;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.ECG_Trainer:
                    return ManikinNameEnum.ECGTrainer;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.BP_Trainer:
                    return ManikinNameEnum.BPTrainer;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.SimMan3G:
                    return ManikinNameEnum.SimMan3G;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.SimMan3GTrauma:
                    return ManikinNameEnum.SimMan3GTrauma;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.SimMan3GMystic:
                    return ManikinNameEnum.SimMan3GMystic;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.SimMan3GEssential:
                    return ManikinNameEnum.SimMan3GEssential;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.SimMan3GEssentialBleeding:
                    return ManikinNameEnum.SimMan3GEssentialBleeding;
                case LLEAPGattClient.BLEDevice.BluetoothProductID.MamaAnne:
                    return ManikinNameEnum.MamaAnne;
                default:
                    return ManikinNameEnum.UnknownManikin;
            }
        }
    }
}
