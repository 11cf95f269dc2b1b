using System.Configuration;
using DaltaRix.Resources;
using DaltaRix.SimulatorDiscovery;
using DaltaRix.SimulatorDiscovery.SimulatorMeta;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DaltaRix's texts come from its resources, and the program's settings file reaches the code
    /// that reads it.
    /// </summary>
    public class TextsAndSettingsTests
    {
        // The resource key has a space where the property name has an underscore.
        [Fact]
        public void TextIsReadUnderItsOwnKey()
        {
            Assert.Equal("Automatic Delivery", Texts.Automatic_Delivery);
        }

        [Fact]
        public void SubTitleOfANewerSimulatorNamesTheProgramAndTheVersionItRequires()
        {
            DaltaRix.Tools.Tools.ProgramName = "SimLink";
            var simulator = new Simulator { VersionDiffersByMajor = true, SimulatorVersionIsNewer = true, ApplicationVersion = "10.2" };

            Assert.StartsWith("Version has changed. (Application:SimLink Required:10.2)", simulator.SubTitle);
        }

        [Fact]
        public void MetaQueryTimeOutIsTheOneTheSettingsFileGives()
        {
            Assert.Equal("7000", ConfigurationManager.AppSettings["simulatorMetaConnectTimeoutMs"]);
            Assert.Equal(7000, SimulatorMetaApi.TIMEOUT_MS);
        }
    }
}
