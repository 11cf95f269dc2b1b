/*
 * Enumerates the ways through which a simulator can be detected.
 */
namespace DaltaRix.SimulatorDiscovery
{
    public enum DetectionSourceEnum
    {
        ManualIP,
        MDNS,
        AliveData,
        COM,
        BLE
    }
}
