/*
 * Browses for the engine's mDNS service on loopback and waits until the resolver reports an
 * update. It then copies the single service found into a Simulator and checks its name, chosen
 * address and interface index.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using DaltaRix.SimulatorDiscovery;
using MDNSServices;
using SimulationEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The simulation engine stand-in on this machine, announced over mDNS on loopback, as the wizard's discovery finds it.
    /// </summary>
    [Collection(SimulationEngineCollection.Name)]
    public class MdnsDiscoveryTests
    {
        private readonly Engine engine;

        /// <summary>
        /// xunit passes the collection's shared Engine, so the engine is running before any test
        /// here.
        /// </summary>
        public MdnsDiscoveryTests(Engine engine)
        {
            this.engine = engine;
        }

        [Fact]
        public void EngineAnnouncedOnThisMachineBecomesASimulatorReachableAtItsAddress()
        {
            var loopback = NetworkInterface.GetAllNetworkInterfaces().First(ni => ni.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            var resolver = new BonjourResolver(new List<string> { "_simse._tcp" });
            var found = new ManualResetEventSlim();
            // ListUpdated releases the wait below, and it is subscribed before Connect so that an
            // update arriving right after Connect is not missed.
            resolver.ListUpdated += found.Set;

            resolver.Connect();
            try
            {
                Assert.True(found.Wait(10000));
            }
            finally
            {
                resolver.Disconnect();
            }
            var simulator = new Simulator();
            // Single requires that exactly one service was found.
            simulator.CopyFrom(resolver.GetServiceList().Values.Single());

            Assert.Equal(engine.InstanceName, simulator.MDNSFullName);
            Assert.Equal(IPAddress.Loopback, simulator.PingToFindBestIP(false));
            Assert.Equal("127.0.0.1", simulator.IP);
            // The simulator's interface index must match the IPv4 index of the loopback interface
            // found above.
            Assert.Equal(loopback.GetIPProperties().GetIPv4Properties().Index, simulator.InterfaceIndex);
        }
    }
}
