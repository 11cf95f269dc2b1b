// Stand-in for the maker's NetClientLib library (its client manager): the client connection to a simulation engine's
// service, and the engine-side mDNS browsing. No simulation engine is behind it here, so it never connects and
// finds nothing.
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

        public bool IsConnected()
        {
            return false;
        }

        /// <summary>
        /// No engine answers here: false. (The meaning of the two unnamed arguments is not known from the callers.)
        /// </summary>
        public bool startClient(string serviceUri, string dataTargetUri, ClientType clientType, FormatterType formatterType, bool mcbApp, bool option, int value, string certificateName)
        {
            return false;
        }

        public void stopClient()
        {
        }

        public IEnumerable<MDNSDiscoveryItem> UpdateMDNSDiscovery(bool enable)
        {
            return Enumerable.Empty<MDNSDiscoveryItem>();
        }
    }
}
