// Stand-in for the maker's NetDataLib library (its client warning manager): it keeps the program's local log, here a
// file written through Lleap.Common.Logger, and writes the warnings it is given into that log.
using System;
using System.IO;
using System.Reflection;
using Lleap.Common.Logger;

namespace NetDataLib
{
    public class ClientWarningManager
    {
        public enum warning_enum
        {
            CheckWifiIpWarning
        }

        private static readonly object sLock = new object();
        private static ClientWarningManager sInstance;

        /// <summary>
        /// Never throws and never leaves Logger null: DaltaRix.Tools.Log takes it in its static constructor.
        /// </summary>
        public static ClientWarningManager get()
        {
            lock (sLock)
            {
                return sInstance ?? (sInstance = new ClientWarningManager());
            }
        }

        /// <summary>
        /// The log file is LocalApplicationData\[program]\Logs\[program].log.
        /// </summary>
        private ClientWarningManager()
        {
            string name = "OutsideLibraries";
            string folder = string.Empty;
            try
            {
                name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
                folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
            catch (Exception)
            {
                // The log then goes to the working folder.
            }
            Logger = new FileLogger(Path.Combine(folder, name, "Logs", name + ".log"));
        }

        public ILogger Logger { get; }

        public void addDataToLocalLog(string data)
        {
            Logger.Info(data);
        }

        public void reportWarning(warning_enum warning, string data)
        {
            Logger.Warn("{0}: {1}", warning, data);
        }
    }
}
