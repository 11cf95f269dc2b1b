// Stand-in for the maker's NetClientLib library (its client manager): the client connection to a simulation engine's
// service, and the engine-side mDNS browsing. It connects to the engine stand-in (stubs/SimulationEngine); the
// engine-side browsing finds nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NetClientLib
{
    public enum ClientType
    {
        InstructorApplication,
        PatientMonitor
    }

    public enum FormatterType
    {
        Binary
    }

    public class NetClientManager
    {
        /// <summary>
        /// One service found by UpdateMDNSDiscovery.
        /// </summary>
        public class MDNSDiscoveryItem
        {
            public string fullName;
            public string hostName;
            public ushort port;
            public byte[] txtRecord;
            public IEnumerable<string> ipList;
        }

        private static readonly NetClientManager sInstance = new NetClientManager();

        public static NetClientManager sGet()
        {
            return sInstance;
        }

        private EngineConnection connection;

        public bool IsConnected()
        {
            return connection?.IsConnected ?? false;
        }

        /// <summary>
        /// Connects to the host and port of the service address: true when an engine answers there. (The meaning of
        /// the two unnamed arguments is not known from the callers.)
        /// </summary>
        public bool startClient(string serviceUri, string dataTargetUri, ClientType clientType, FormatterType formatterType, bool mcbApp, bool option, int value, string certificateName)
        {
            Uri uri;
            connection = Uri.TryCreate(serviceUri, UriKind.Absolute, out uri) ? EngineConnection.Open(uri.Host, uri.Port) : null;
            return connection != null;
        }

        public void stopClient()
        {
            connection?.Close();
            connection = null;
        }

        /// <summary>
        /// The connected engine's reply to the request (see EngineConnection.Ask), or null.
        /// </summary>
        internal string Ask(string request, string replyWord)
        {
            return connection?.Ask(request, replyWord);
        }

        public IEnumerable<MDNSDiscoveryItem> UpdateMDNSDiscovery(bool enable)
        {
            return Enumerable.Empty<MDNSDiscoveryItem>();
        }
    }
}
