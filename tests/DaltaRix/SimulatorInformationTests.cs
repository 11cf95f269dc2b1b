using System.Net;
using DaltaRix;
using DaltaRix.SimulatorDiscovery;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A simulator entered by hand in the wizard, queried as its start step queries it, against the simulation engine
    /// stand-in on 127.0.0.1.
    /// </summary>
    [Collection(SimulationEngineCollection.Name)]
    public class SimulatorInformationTests
    {
        // Built as SelectSimulatorAdvViewModel.CreateManualSimulator builds it (a WPF step, not loaded under Mono): a
        // host name keeps an empty IP, so the query goes to the address the name resolves to. No engine listens on
        // 127.0.0.2.
        [Theory]
        [InlineData("127.0.0.1", "", true)]
        [InlineData("", "localhost", true)]
        [InlineData("127.0.0.2", "", false)]
        public void QueryTakesTheEnginesTypeAndAllowsConnectingOnlyWhereAnEngineAnswers(string ip, string host, bool engineThere)
        {
            Simulator simulator = new Simulator { IP = ip, Host = host, ManualItem = true, ManualItemIsIP = ip != "" };

            simulator.GetWCFSapsServiceUri(out IPAddress address, out _);
            simulator.RequestSimulatorInformation(address);

            Assert.Equal(engineThere, simulator.CanConnect);
            Assert.Equal(engineThere ? ManikinNameEnum.SimMan3G : ManikinNameEnum.UnknownManikin, simulator.ManikinType);
        }

        [Fact]
        public void QueryReadsTheEnginesVersionsAndVirtualFlag()
        {
            Simulator simulator = Query();

            Assert.Equal("9.0.0.0", simulator.ApplicationVersion);
            Assert.Equal("10.0", simulator.ProtocolVersion);
            Assert.True(simulator.IsRealManikin);
        }

        // The query's client is shared by every query of the wizard.
        [Fact]
        public void QueryAfterAQueryStillReachesTheEngine()
        {
            Query();

            Assert.True(Query().CanConnect);
        }

        private static Simulator Query()
        {
            Simulator simulator = new Simulator { IP = "127.0.0.1", ManualItem = true, ManualItemIsIP = true };
            simulator.GetWCFSapsServiceUri(out IPAddress address, out _);
            simulator.RequestSimulatorInformation(address);
            return simulator;
        }
    }
}
