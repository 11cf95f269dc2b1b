/*
 * Contract for probes that query one IP and asynchronously return simulator meta information.
 */
using System.Threading.Tasks;

namespace DaltaRix.SimulatorDiscovery
{
    public interface ISimulatorMetaApi
    {
        Task<SimulatorMeta.SimulatorMetaInformation> RequestSimulatorConnectionInfo(System.Net.IPAddress ip);
    }
}
