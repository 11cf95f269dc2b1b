using DaltaRix.SimulatorDiscovery;
using DaltaRix.Startup.DeviceSetup;
using Xunit;

namespace Tests
{
    public class DeviceSetupTests
    {
        // A stopped engine on this computer is started as a local engine, not through a link box.
        [Fact]
        public void StoppedLocalEngineStartsTheLocalEngine()
        {
            var row = new SimulatorViewModel(new Simulator { IsLocalSimEngine = true }, false);

            Assert.Equal(SimulatorDiscoveryManager.StartActionEnum.StartVirtual, row.StartAction);
        }
    }
}
