/*
 * Asks a list of probes, one after another, for meta information about a simulator at one IP and
 * returns the first non-null answer. A probe that returns null or throws is logged and skipped.
 * Null comes back when none succeeds or the list is empty. TIMEOUT_MS supplies the connection wait
 * used by the link box probe.
 */
using System.Configuration;
using System.Net;
using System.Threading.Tasks;

namespace DaltaRix.SimulatorDiscovery.SimulatorMeta
{
    class SimulatorMetaApi
    {
        /// <summary>
        /// The setting is read again on every access; a missing or non-integer value gives 7000 ms.
        /// </summary>
        static internal int TIMEOUT_MS { 
            get { 
                if (int.TryParse(ConfigurationManager.AppSettings["simulatorMetaConnectTimeoutMs"], out var val))
                    return val; 
                else
                    return 7000;
            } 
        }
        private readonly ISimulatorMetaApi[] apis;

        public SimulatorMetaApi(ISimulatorMetaApi[] apis)
        {
            this.apis = apis;
        }

        /// <summary>
        /// Catching here keeps one faulting probe from ending the loop in
        /// RequestSimulatorMetaInfoAsync.
        /// </summary>
        private async static Task<SimulatorMetaInformation> RequestSimulatorMetaInfoFromApiAsync(ISimulatorMetaApi api, IPAddress ip)
        {
            try
            {
                var simulatorInformation = await api.RequestSimulatorConnectionInfo(ip).ConfigureAwait(false);
                if (simulatorInformation == null)
                {
                    DaltaRix.Tools.Log.Info($"{nameof(RequestSimulatorMetaInfoFromApiAsync)} {api.GetType()} inside timeout");
                    return null;
                }

                DaltaRix.Tools.Log.Info($"{nameof(RequestSimulatorMetaInfoFromApiAsync)} {api.GetType()} response");

                return simulatorInformation;
            }
            catch (System.Exception e)
            {
                DaltaRix.Tools.Log.Info(e, $"{nameof(RequestSimulatorMetaInfoFromApiAsync)} {api.GetType()} faulted");

                return null;
            }
        }

        /// <summary>
        /// Probes run strictly in array order, each awaited to completion, so the first entry has
        /// priority and a slow probe delays the rest.
        /// </summary>
        public async Task<SimulatorMetaInformation> RequestSimulatorMetaInfoAsync(IPAddress ip)
        {
            foreach (var api in apis)
            {
                var simulatorMetaInformation = await RequestSimulatorMetaInfoFromApiAsync(api, ip).ConfigureAwait(false);
                if (simulatorMetaInformation != null)
                {
                    return simulatorMetaInformation;
                }
            }

            return null;
        }
    }
}
