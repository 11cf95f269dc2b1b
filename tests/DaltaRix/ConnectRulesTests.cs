using System;
using System.Configuration;
using DaltaRix;
using DaltaRix.SimulatorDiscovery;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Whether a simulator may be connected, with its versions below, at and above the bounds in the
    /// configuration (MinimumRequiredSimulatorSWVersion, MaximumAcceptedSimulatorInterfaceVersion).
    /// </summary>
    public class ConnectRulesTests
    {
        private static readonly Version Minimum = Version.Parse(ConfigurationManager.AppSettings["MinimumRequiredSimulatorSWVersion"]);
        private static readonly Version Maximum = Version.Parse(ConfigurationManager.AppSettings["MaximumAcceptedSimulatorInterfaceVersion"]);

        // appStep moves the application version a major step off the minimum, protocolStep the
        // protocol version a minor step off the maximum.
        [Theory]
        [InlineData(-1, 0, true, false)]
        [InlineData(0, 0, true, true)]
        [InlineData(0, 1, true, false)]
        [InlineData(0, 0, false, false)]
        public void AllowanceRefusesVersionsOutsideTheBoundsAndUnlicensedClients(int appStep, int protocolStep, bool licensed, bool allowed)
        {
            var app = new Version(Minimum.Major + appStep, Minimum.Minor);
            var protocol = new Version(Maximum.Major, Maximum.Minor + protocolStep);

            Assert.Equal(allowed, SimulatorConnectionAllowance.MayConnect(false, licensed, false, UsedServer.RiApp, app.ToString(), protocol.ToString(), out _));
        }

        // A simulator that discovery already blocked (for a version outside the bounds, say) stays
        // refused, as does a type LLEAP cannot run.
        [Theory]
        [InlineData(false, ManikinNameEnum.SimMan3G, false)]
        [InlineData(true, ManikinNameEnum.NursingAnne, false)]
        [InlineData(true, ManikinNameEnum.SimMan3G, true)]
        public void CanConnectRefusesBlockedSimulatorsAndTypesLLEAPCannotRun(bool notBlocked, ManikinNameEnum type, bool allowed)
        {
            var simulator = new Simulator { CanConnect = notBlocked, ManikinType = type };

            Assert.Equal(allowed, SimulatorDiscoveryManager.CanConnect(simulator, out _));
        }
    }
}
