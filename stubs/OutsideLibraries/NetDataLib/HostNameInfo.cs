// Stand-in for the maker's NetDataLib library (its host name helper): the name this machine announces itself by.
using System.Net;

namespace NetDataLib
{
    public static class HostNameInfo
    {
        /// <summary>
        /// This machine's host name. Throws SocketException when it cannot be read.
        /// </summary>
        public static string GetBonjourAndAliveDataName()
        {
            return Dns.GetHostName();
        }
    }
}
