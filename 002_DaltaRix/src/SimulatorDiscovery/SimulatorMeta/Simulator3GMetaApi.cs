/*
 * Probes one IP as a 3G-style simulator through the NetClientManager returned by sGet. It starts
 * that client against a service URI derived from a throwaway Simulator, reads a few server
 * parameters, then stops the client again. The constructor flag switches the probe between two
 * server kinds. It changes the manikin type used to derive the URI, the link box flag, the
 * fallbacks for missing versions and the IsVirtual result. A busy client, a failed ping and a
 * failed connection each end in a null result.
 */
using NetClientLib;
using NetDataLib;
using DaltaRix.Tools;
using NetParamLibCS;
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;

namespace DaltaRix.SimulatorDiscovery.SimulatorMeta
{
    class Simulator3GMetaApi : ISimulatorMetaApi
    {
        /// <summary>
        /// When true the probe targets a SimJunior2 link box and reports UsedServer.McbApp; when
        /// false it targets a SimMan3G and reports UsedServer.RiApp.
        /// </summary>
        private readonly bool forMcbAppImplementation;
        public Simulator3GMetaApi(bool forMcbAppImplementation = false)
        {
            this.forMcbAppImplementation = forMcbAppImplementation;
        }

        public Task<SimulatorMetaInformation> RequestSimulatorConnectionInfo(IPAddress ip)
        {
            Log.Info($"{nameof(RequestSimulatorConnectionInfo)} from {ip} for 3G (mcbapp:{forMcbAppImplementation})");

            return Task.Run(() =>
            {
                var clientManager = NetClientManager.sGet();
                // The manager is shared, so a probe never takes over a client that is already
                // connected; it returns null, and SimulatorMetaApi then moves on to its next
                // probe.
                if (clientManager.IsConnected())
                {
                    Log.Info("Client is already is use");
                    return null;
                }

                // This Simulator exists only to derive the service URI and data target from the IP
                // and manikin type; it is not kept after the probe.
                var simulator = new Simulator() { IP = ip.ToString(), IsRealManikin = true };
                simulator.ManikinType = this.forMcbAppImplementation ? ManikinNameEnum.SimJunior2 : ManikinNameEnum.SimMan3G;
                simulator.IsSimPadLinkBox = this.forMcbAppImplementation;
                simulator.ManualItem = false;

                // The URI and data target are both built before the ping result is checked, so
                // they are computed even when the probe then gives up.
                string wcfValue = simulator.GetWCFSapsServiceUri(out _, out var pingFailed);
                var localTargetIo = simulator.GetDataTarget();
                if (pingFailed)
                {
                    Log.Info("Ping failed");
                    return null;
                }

                const string RI_SERVER_CERTIFICATE_NAME = "RiServerCertificate";
                // The client identifies itself as a patient monitor or as an instructor
                // application, depending on Tools.Tools.IsPatientMonitor.
                var clientType = Tools.Tools.IsPatientMonitor ? ClientType.PatientMonitor : ClientType.InstructorApplication;
                if (!clientManager.startClient(wcfValue, localTargetIo, clientType, FormatterType.Binary, forMcbAppImplementation, false, 1, RI_SERVER_CERTIFICATE_NAME))
                {
                    Log.Info($"Failed to connect to target as a 3G (mcbapp:{forMcbAppImplementation}):  {wcfValue}");

                    // stopClient runs even after a failed start, so the shared manager is left
                    // stopped for the next probe.
                    clientManager.stopClient();
                    return null;
                }

                // Stopping after the query leaves the shared client free for the next probe.
                var simulatorMetaInformation = RequestParametersFromConnectedSimulator();
                clientManager.stopClient();
                return simulatorMetaInformation;
            });
        }

        /// <summary>
        /// Reads parameters through the client the caller started, which must still be connected.
        /// Only the manikin type is required; the versions and the virtual flag have fallbacks.
        /// </summary>
        private SimulatorMetaInformation RequestParametersFromConnectedSimulator()
        {
            Log.Info(nameof(RequestParametersFromConnectedSimulator) + " as 3G");

            (bool manikinTypeAsIntSuccess, int manikinType) = GetParameter<int>("ManikinTypeAsInt");
            if (!manikinTypeAsIntSuccess)
            {
                Log.Info("Failed to get manikin type parameter");
                return null;
            }
            // The integer is cast without a range check: 0 gives SimMan3G and 32 gives SimJunior2,
            // while a number outside 0 to 34 becomes an unnamed ManikinNameEnum value.
            ManikinNameEnum manikinTypeEnum = (ManikinNameEnum)manikinType;

            (bool riAppVersionSuccess, string riAppVersion) = GetParameter<string>("riAppVersion");
            // For RiApp a missing version falls back to the entry assembly's version. For McbApp
            // it stays null from GetParameter's default, replacing the empty-string default of
            // ApplicationVersion.
            if (!riAppVersionSuccess && !forMcbAppImplementation)
            {
                riAppVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
            Log.Info($"riAppVersion: {(riAppVersionSuccess ? "success" : "failure")} => {riAppVersion}");

            (bool riAppProtocolVersionSuccess, string riAppProtocolVersion) = GetParameter<string>("riAppProtocolVersion");
            if (!riAppProtocolVersionSuccess && !forMcbAppImplementation)
            {
                // The protocol fallback is the version of the assembly that defines AliveData,
                // under the same RiApp-only rule.
                riAppProtocolVersion = typeof(AliveData).Assembly.GetName().Version.ToString();
            }
            Log.Info($"riAppProtocolVersion: {(riAppProtocolVersionSuccess ? "success" : "failure")} => {riAppProtocolVersion}");

            (bool isVirtualSuccess, bool isVirtual) = GetParameter<bool>("isVirtualManikin");
            Log.Info($"IsVirtual: {(isVirtualSuccess ? "success" : "failure")} => {isVirtual}");

            // IsVirtual worked through: RiApp with a failed read gives null, and RiApp reading
            // false gives false. McbApp gives true whatever was read, because isVirtual || true is
            // true.
            var simulatorMetaInformation = new SimulatorMetaInformation()
            {
                ApplicationVersion = riAppVersion,
                ProtocolVersion = riAppProtocolVersion,
                ManikinType = manikinTypeEnum,
                ServerType = forMcbAppImplementation ? UsedServer.McbApp : UsedServer.RiApp,
                IsVirtual = (isVirtualSuccess == false && forMcbAppImplementation == false) ? (bool?)null : (isVirtual || forMcbAppImplementation) // null means unknown, false means real manikin (or simulate for mcbapp), true means virtual manikin (or simulate for mcbapp)
            };

            return simulatorMetaInformation;
        }

        /// <summary>
        /// Maps T to a parameter type: string to PARAM_STRING, bool to PARAM_BOOL and any other T
        /// to PARAM_INT. Both a null parameter and any exception become (false, default), so
        /// callers see 0, false or null on failure.
        /// </summary>
        private static (bool success, T value) GetParameter<T>(string name) where T : IComparable<T>
        {
            try
            {
                var newPath = "HI";
                // The parameter is created with the type matching T; the cast fails to null when it is not of T.
                var type = typeof(T) == typeof(string) ? ParameterType.PARAM_STRING : typeof(T) == typeof(bool) ? ParameterType.PARAM_BOOL : ParameterType.PARAM_INT;
                var newParam = NetClientLib.ParameterMaker.sGet().createServerMirrorParameter(newPath, name, type, SendBehavior.SEND_SYNC) as ParameterDocValue<T>;
                if (newParam == null)
                {
                    Log.Info("Failed to get " + name + " parameter");
                    return (false, default);
                }

                return (true, newParam.paramValue);
            }
            catch (Exception)
            {
                Log.Info("Failed to get " + name + " parameter");
            }
            return (false, default);
        }
    }
}
