/*
 * Checks Simulator and startup helpers that need no engine: the virtual simulator list, the choice
 * of the best address among a simulator's locations, and saving and loading the startup state.
 */
using System.Net;
using DaltaRix;
using DaltaRix.SimulatorDiscovery;
using DaltaRix.Startup;
using MDNSServices;
using Xunit;

namespace Tests
{
    public class SimulatorTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void VirtualListHoldsTheRASimulatorsOnlyWhenAsked(bool includeRASim)
        {
            var list = HelperFunctions.GetVirtualSimulatorList(includeRASim);

            // RASim is in the list exactly when requested, SimMan3G is in it either way, and
            // UnknownManikin never is.
            Assert.Equal(includeRASim, list.Contains(ManikinNameEnum.RASim));
            Assert.Contains(ManikinNameEnum.SimMan3G, list);
            Assert.DoesNotContain(ManikinNameEnum.UnknownManikin, list);
        }

        [Fact]
        public void BestAddressIsTheLocationThatAnswersAndBecomesIP()
        {
            var simulator = new Simulator { IP = "127.0.0.2" };
            simulator.IPLocations.Add(new MDNSServiceItemLocation(IPAddress.Loopback, null));

            Assert.Equal(IPAddress.Loopback, simulator.PingToFindBestIP(false));
            Assert.Equal("127.0.0.1", simulator.IP);
            Assert.False(simulator.PingFailed);
        }

        // Without any location the stored IP is the last resort, only when asked for.
        [Theory]
        [InlineData(true, "127.0.0.5")]
        [InlineData(false, null)]
        public void BestAddressWithoutLocationsFallsBackToIP(bool returnEvenIfFailing, string expected)
        {
            // No location is added, so the stored IP is the only candidate left.
            var simulator = new Simulator { IP = "127.0.0.5" };

            // The null-conditional turns a null result into null instead of throwing, so the false
            // case compares against null.
            Assert.Equal(expected, simulator.PingToFindBestIP(returnEvenIfFailing)?.ToString());
        }

        [Fact]
        public void StartupStateIsSavedAndLoadedBack()
        {
            var state = new StartupState { Simulator = new Simulator { Name = "Engine 1", IP = "127.0.0.1", ManikinType = ManikinNameEnum.SimManALS } };

            // Saving and then loading must bring back the saved simulator's name, IP and manikin
            // type.
            StartupState.Save(state);
            var loaded = StartupState.Load();

            Assert.Equal("Engine 1", loaded.Simulator.Name);
            Assert.Equal("127.0.0.1", loaded.Simulator.IP);
            Assert.Equal(ManikinNameEnum.SimManALS, loaded.Simulator.ManikinType);
        }
    }
}
