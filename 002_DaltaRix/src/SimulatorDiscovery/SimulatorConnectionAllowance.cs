/*
 * Decides whether a client may connect to a simulator server. It does this by checking versions
 * and then the client's license. For the given server type it builds three versions from
 * application settings: the oldest allowed, the current one and the highest protocol version.
 * Missing settings fall back to the local assembly file versions. MayConnect sends these, together
 * with the versions the server reports, to SimulatorDiscoveryManager.CheckServerVersionAccess, and
 * only afterwards applies the license rule.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Resources;

using NetDataLib;
using DaltaRix.Tools;

using DaltaRix.Resources;

namespace DaltaRix.SimulatorDiscovery
{
    internal static class SimulatorConnectionAllowance
    {
        /// <summary>
        /// Fetches recommended versions for a given server type.
        /// </summary>
        private static (Version oldest, Version current, Version protocol) GetRecommendedVersion(UsedServer serverType)
        {
            // An unknown server type gets three 0.0 versions and no settings are read.
            if (serverType == UsedServer.Unkonwn)
            {
                return (new Version(), new Version(), new Version());
            }

            if (serverType == UsedServer.McbApp)
            {
                // All three McbApp settings must parse or all three become 0.0; nothing falls back
                // one by one. The protocol setting fills the third slot, not the first.
                if (Version.TryParse(ConfigurationManager.AppSettings["VS2LinkBoxProtocolVersion"], out var protocolVersion) &&
                    Version.TryParse(ConfigurationManager.AppSettings["VS2LinkBoxPlusSystemVersion"], out var baseline) &&
                    Version.TryParse(ConfigurationManager.AppSettings["VS2LinkBoxPlusSystemVersionCurrent"], out var current))
                {
                    return (baseline, current, protocolVersion);
                }
                return (new Version(), new Version(), new Version());
            }

            // For other server types each setting falls back on its own. The two application
            // versions fall back to the entry assembly version and the interface maximum falls
            // back to the local protocol version.
            if (!Version.TryParse(ConfigurationManager.AppSettings["MinimumRequiredSimulatorSWVersion"], out var oldestVersion))
            {
                oldestVersion = GetLocalApplicationVersion();
            }

            if (!Version.TryParse(ConfigurationManager.AppSettings["WantedSimulatorSWVersion"], out var currentVersion))
            {
                currentVersion = GetLocalApplicationVersion();
            }
            if (!Version.TryParse(ConfigurationManager.AppSettings["MaximumAcceptedSimulatorInterfaceVersion"], out var clientHighedVersion))
            {
                clientHighedVersion = GetLocalProtocolVersion();
            }
            return (oldestVersion, currentVersion, clientHighedVersion);
        }

        /// <summary>
        /// Returned by GetLocalApplicationVersion whenever reading the entry assembly's version
        /// throws.
        /// </summary>
        internal static Version FallbackApplicationVersion { get; set; } = new Version(9, 0);

        // Resolves the entry assembly's file version (major.minor), falling back to
        // FallbackApplicationVersion on any failure. Never throws.
        private static Version GetLocalApplicationVersion()
        {
            try
            {
                var asm = Assembly.GetEntryAssembly();
                Version fileVersion = Version.Parse(FileVersionInfo.GetVersionInfo(asm.Location).FileVersion);
                return new Version(fileVersion.Major, fileVersion.Minor);
            }
            catch (Exception ex)
            {
                Log.Error($"SimulatorDiscoveryManager : {ex.Message}");
                return FallbackApplicationVersion;
            }
        }

        // The file version of the assembly holding AliveData is the local
        // protocol baseline.
        private static Version GetLocalProtocolVersion()
        {
            // Stays 10.0 when anything in the try throws; the error is logged, not rethrown.
            Version clientHighedVersion = new Version(10, 0);
            try
            {
                var location = Assembly.GetAssembly(typeof(AliveData)).Location;
                Version fileVersion = Version.Parse(FileVersionInfo.GetVersionInfo(location).FileVersion);
                clientHighedVersion = new Version(fileVersion.Major, fileVersion.Minor);
            }
            catch (Exception ex)
            {
                Log.Error($"SimulatorDiscoveryManager : {ex.Message}");
            }
            return clientHighedVersion;
        }

        /// <summary>
        /// The version check runs before the license check, so a major version mismatch is reported
        /// even to an unlicensed client. On success, message is set to an empty string.
        /// </summary>
        public static bool MayConnect(bool isClientPM, bool isClientLicensed, bool isServerVirtual, UsedServer serverType, string appVersion, string protocolVersion, out string message)
        {
            Log.Info($"MayConnect: isClientPM={isClientPM}, isClientLicensed={isClientLicensed}, isServerVirtual={isServerVirtual}, serverType={serverType}, appVersion={appVersion}, protocolVersion={protocolVersion}");

            (Version oldestVersion, Version currentVersion, Version clientHighedVersion) = GetRecommendedVersion(serverType);

            Version localProtocolVersion = GetLocalProtocolVersion();
            var serverAppVersion = Version.TryParse(appVersion, out var app) ? app : new Version(0, 0, 0, 0);
            var serverProtocolVersion = Version.TryParse(protocolVersion, out var protocol) ? protocol : new Version(0, 0, 0, 0);
            // Only VersionDifference.Major denies the connection; any other result moves on to the
            // license check. A null isClientUpgradeable is formatted as empty text.
            if (SimulatorDiscoveryManager.CheckServerVersionAccess(oldestVersion, clientHighedVersion, currentVersion, localProtocolVersion, serverAppVersion, serverProtocolVersion, out bool? isClientUpgradeable) is SimulatorDiscoveryManager.VersionDifference.Major)
            {
                message = String.Format(Texts.FormatUpgradeDeviceToConnect, isClientUpgradeable);
                Log.Info($"MayConnect: Denied due to major version difference");
                return false;
            }

            // Denied only when all three are false; being PM, being licensed or connecting to a
            // virtual server is each enough to pass.
            if (!isClientPM && !isClientLicensed && !isServerVirtual)
            {
                if (serverType == UsedServer.McbApp)
                {
                    message = Texts.License_ConnectingToASimPadLinkBox;
                }
                else
                {
                    message = Texts.License_ConnectingToARemoteSimulationEngine;
                }
                Log.Info($"MayConnect: Denied due to lack of license");
                return false;
            }

            message = "";
            return true;
        }
    }
}
