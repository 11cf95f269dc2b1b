// Stand-in for the maker's NetDataLib library (its client facade and alive data): the simulators' "alive" broadcasts
// and the data connection they push to. No simulator speaks that protocol here, so no alive data is ever received and
// there is no data connection to offer.
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace NetDataLib
{
    public class ClientFacade
    {
        private static readonly ClientFacade sInstance = new ClientFacade();

        public static ClientFacade sGet()
        {
            return sInstance;
        }

        /// <summary>
        /// No data connection is listened for here: null.
        /// </summary>
        public string getConnectionDataUri(string protocol)
        {
            return null;
        }

        public IEnumerable<AliveData> GetServerAliveDataNoOlderThan(int ms)
        {
            return Enumerable.Empty<AliveData>();
        }

        public void RequestAliveData()
        {
        }

        public void SetLocalAddress(IPAddress address)
        {
        }

        public void RemoveServerAliveJobs()
        {
        }
    }

    /// <summary>
    /// One simulator's alive packet.
    /// </summary>
    public class AliveData
    {
        public string mIP;
        public string mSender;
        public string mRev;
        public string mARev;
        public int SimMan3GManikinType;
        public bool IsVirtualManikin;
        public string LinkBoxId;
        public AliveSession mSession;
    }

    /// <summary>
    /// The session part of an alive packet.
    /// </summary>
    public class AliveSession
    {
        public string mPhysCheck;
        public string mMaster;
        public string mServer;
    }
}
