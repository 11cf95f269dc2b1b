// Stand-in for the maker's UnifiedTools library (its installation manager): which of the maker's products are
// installed, and the running program's registry entries. None of the maker's products is installed here, and it says
// so; the running program's entries are kept in the registry (HKEY_CURRENT_USER\Software\[program]).
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace UnifiedTools
{
    public class InstallationManager
    {
        public enum InstallationEnum
        {
            SimulationApplication,
            PatientSimulator,
            FeatureServices,
            InstallationClassic
        }

        public static InstallationManager Instance { get; } = new InstallationManager();

        /// <summary>
        /// Never null; the product is not installed here.
        /// </summary>
        public InstallationProductInfo GetInstallation(InstallationEnum installation)
        {
            return new InstallationProductInfo(installation.ToString(), false, null, null);
        }

        /// <summary>
        /// The program that is running.
        /// </summary>
        public InstallationProductInfo GetRunningInstallation()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var name = assembly.GetName();
            return new InstallationProductInfo(name.Name, true, Path.GetDirectoryName(assembly.Location), name.Version.ToString());
        }
    }

    public class InstallationProductInfo
    {
        internal InstallationProductInfo(string productName, bool installed, string installPath, string version)
        {
            ProductName = productName;
            Installed = installed;
            InstallPath = installPath;
            Version = version;
        }

        public bool Installed { get; }
        public string ProductName { get; }
        public string InstallPath { get; }
        public string Version { get; }

        private string RegistryPath => "Software\\" + ProductName;

        /// <summary>
        /// The value as text, or null when it is not there.
        /// </summary>
        public string GetProductRegistryEntry(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RegistryPath))
            {
                return key?.GetValue(name)?.ToString();
            }
        }

        /// <summary>
        /// Writes the value under the product's key, or under its subKey when one is given. (The meaning of the last
        /// argument is not known from the callers; it changes nothing here.)
        /// </summary>
        public void SetProductRegistryEntry(string subKey, string name, string value, bool flag = false)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(string.IsNullOrEmpty(subKey) ? RegistryPath : RegistryPath + "\\" + subKey))
            {
                key.SetValue(name, value);
            }
        }
    }
}
