/*
 * Creates a new Wi-Fi reconnection or network-list object on each call, typed as its interface.
 */
namespace DaltaRix.Wlan
{
    public static class WlanFactory
    {
        public static IWlanReconnection CreateWlanReconnection()
        {
            return new WlanReconnection();
        }

        public static IWlanNetworkList CreateWlanNetworkList()
        {
            return new WlanNetworkList();
        }
    }
}
