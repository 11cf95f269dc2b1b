/*
 * Probes one IP as a link box through a VSComClient over ethernet and turns its parameters into
 * McbApp meta information. If the client reports at once that it is connected to a SimPad, the
 * parameters are read immediately. Otherwise the code waits on two AutoResetEvents, first for the
 * connection and then for the manikin type, application version and protocol version to arrive.
 * Both paths parse the manikin type, let the SimMom service type override it, parse the
 * application version and fix the protocol version at 1.0. Timeouts and parse failures return
 * null, and exceptions while reading are logged and also yield null.
 */
using DaltaRix.Tools;
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using VsComLibPort;

namespace DaltaRix.SimulatorDiscovery.SimulatorMeta
{
    class SimulatorLinkboxMetaApi : ISimulatorMetaApi
    {
        public Task<SimulatorMetaInformation> RequestSimulatorConnectionInfo(IPAddress ip)
        {
            // The probe runs on the thread pool, and the using block disposes the client on every
            // exit from the lambda.
            return Task.Run(() =>
            {
                using (var vscom = new VSComClient(ip.ToString(), true, null, VSInterface.ethernet))
                {
                    // This path reads without waiting, so the parameters must already be present;
                    // a missing manikin type fails the int parse and gives null.
                    if (vscom.IsConnectedToSimPad)
                    {
                        return RequestSimulatorConnectionInfoFromMcbApp(vscom);
                    }

                    var paramsToWaitFor = new[]
                    {
                            VSParameter.ManikinType,
                            VSParameter.ApplicationVersion,
                            VSParameter.ProtocolVersion
                    };
                    // waiter is released by either Connected or Disconnected, and paramWaiter is
                    // released once every awaited parameter is non-null; each AutoResetEvent lets
                    // one wait below consume one signal.
                    AutoResetEvent waiter = new AutoResetEvent(false);
                    AutoResetEvent paramWaiter = new AutoResetEvent(false);

                    vscom.Connected += delegate (object s, EventArgs e)
                    {
                        waiter.Set();
                    };
                    vscom.Disconnected += delegate (object s, EventArgs e)
                    {
                        waiter.Set();
                    };
                    vscom.OnParameterChanged += (e, s, v) =>
                    {
                        // The check runs on each parameter change and looks parameters up by their
                        // enum name. It signals only once all three are present, whatever order
                        // they arrive in.
                        if (paramsToWaitFor.All(p => vscom.ParameterManager[p.ToString()] != null))
                        {
                            paramWaiter.Set();
                        }
                    };
                    // With the default TIMEOUT_MS of 7000, each wait lasts up to 9500 ms, so this
                    // path can take about 19 seconds before giving up.
                    bool connectSucces = waiter.WaitOne(SimulatorMetaApi.TIMEOUT_MS + 2500);

                    // Because Disconnected also releases waiter, a signalled wait is not enough;
                    // IsConnected separates a real connection from a drop.
                    if (!vscom.IsConnected || !connectSucces)
                    {
                        Log.Info("Parameter failed to connected to the VSCom instance: " + ip);
                        return null;
                    }

                    bool hasReadParameters = paramWaiter.WaitOne(SimulatorMetaApi.TIMEOUT_MS + 2500);
                    if (!hasReadParameters)
                    {
                        Log.Info($"Failed to read parameters {string.Join(",", paramsToWaitFor)} for simulator={ip}");
                        return null;
                    }

                    bool success = false;
                    SimulatorMetaInformation simulatorMetaInformation;
                    try
                    {

                        // The manikin type arrives as a string. For example, "abc" or null fails
                        // TryParse and the probe returns null, while a number is converted by
                        // Tools.Tools.GetManikinTypeFromSimPadInt.
                        string manikinType = vscom.ParameterManager[VSParameter.ManikinType] as string;
                        if (!int.TryParse(manikinType, out var manikinTypeInt))
                        {
                            Log.Info("Unable to parse manikin type: " + manikinType);
                            return null;
                        }

                        ManikinNameEnum manikinTypeEnum = Tools.Tools.GetManikinTypeFromSimPadInt(manikinTypeInt);

                        // SimmomServiceType is not among the awaited parameters and may be null.
                        // Only text equal to the name of SimMomAutomaticDelivery or
                        // SimMomManualDelivery replaces the mapped type; anything else keeps it.
                        string simMomType = vscom.ParameterManager[VSParameter.SimmomServiceType] as string;
                        if (simMomType == ManikinNameEnum.SimMomAutomaticDelivery.ToString())
                        {
                            manikinTypeEnum = ManikinNameEnum.SimMomAutomaticDelivery;
                        }
                        else if (simMomType == ManikinNameEnum.SimMomManualDelivery.ToString())
                        {
                            manikinTypeEnum = ManikinNameEnum.SimMomManualDelivery;
                        }

                        Log.Info($"Found mcbapp simulator : {manikinTypeEnum}");

                        var applicationVersionRaw = vscom.ParameterManager[VSParameter.ApplicationVersion] as string;
                        // Version.TryParse needs at least major.minor: "2.3.1" passes and is
                        // stored as "2.3.1", while "2", null or free text gives null.
                        if (!Version.TryParse(applicationVersionRaw, out var applicationVersion))
                        {
                            Log.Info("Unable to parse simulator version: " + applicationVersionRaw);
                            return null;
                        }

                        // The awaited ProtocolVersion parameter only gates the wait; its value is
                        // not read, and "1.0" is always reported.
                        var protocolVersionRaw = "1.0";
                        Log.Info($"Found mcbapp simulator version : {applicationVersion} : {protocolVersionRaw}");

                        // success is set only here, so the finally block logs failed for every
                        // earlier return and for caught exceptions.
                        success = true;
                        simulatorMetaInformation = new SimulatorMetaInformation()
                        {
                            ApplicationVersion = applicationVersion.ToString(),
                            IsVirtual = false,
                            ManikinType = manikinTypeEnum,
                            ProtocolVersion = protocolVersionRaw,
                            ServerType = UsedServer.McbApp
                        };

                        return simulatorMetaInformation;
                    }
                    catch (Exception e)
                    {
                        Log.Info("Failed to talk to mcbapp: " + e.ToString());
                    }
                    finally
                    {
                        Log.Info($"{nameof(RequestSimulatorConnectionInfoFromMcbApp)}({vscom.HostName}) => {(success ? "success" : "failed")}");

                        vscom.Dispose();
                    }

                    return null;
                }
            });
        }

        /// <summary>
        /// Reads the same fields as the waiting path from a client that is already connected. It
        /// leaves disposal to the caller's using block and logs no success or failure line.
        /// </summary>
        private SimulatorMetaInformation RequestSimulatorConnectionInfoFromMcbApp(VSComClient vscom)
        {
            try
            {
                string manikinType = vscom.ParameterManager[VSParameter.ManikinType] as string;
                if (!int.TryParse(manikinType, out var manikinTypeInt))
                {
                    Log.Info("Unable to parse manikin type: " + manikinType);
                    return null;
                }

                ManikinNameEnum manikinTypeEnum = Tools.Tools.GetManikinTypeFromSimPadInt(manikinTypeInt);

                string simMomType = vscom.ParameterManager[VSParameter.SimmomServiceType] as string;
                if (simMomType == ManikinNameEnum.SimMomAutomaticDelivery.ToString())
                {
                    manikinTypeEnum = ManikinNameEnum.SimMomAutomaticDelivery;
                }
                else if (simMomType == ManikinNameEnum.SimMomManualDelivery.ToString())
                {
                    manikinTypeEnum = ManikinNameEnum.SimMomManualDelivery;
                }

                Log.Info($"Found mcbapp simulator : {manikinTypeEnum}");

                var applicationVersionRaw = vscom.ParameterManager[VSParameter.ApplicationVersion] as string;
                if (!Version.TryParse(applicationVersionRaw, out var applicationVersion))
                {
                    Log.Info("Unable to parse simulator version: " + applicationVersionRaw);
                    return null;
                }

                // As in the waiting path, the protocol version is fixed at 1.0 and IsVirtual is
                // always false.
                var protocolVersionRaw = "1.0";
                Log.Info($"Found mcbapp simulator version : {applicationVersion} : {protocolVersionRaw}");

                var simulatorMetaInformation = new SimulatorMetaInformation()
                {
                    ApplicationVersion = applicationVersion.ToString(),
                    IsVirtual = false,
                    ManikinType = manikinTypeEnum,
                    ProtocolVersion = protocolVersionRaw,
                    ServerType = UsedServer.McbApp
                };

                return simulatorMetaInformation;
            }
            catch (Exception e)
            {
                Log.Info("Failed to talk to mcbapp: " + e.ToString());
            }

            return null;
        }
    }
}
