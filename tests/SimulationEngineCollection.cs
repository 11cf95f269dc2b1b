using SimulationEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tests that talk to the simulation engine stand-in share one, on its fixed port, one test at a time.
    /// </summary>
    [CollectionDefinition(Name)]
    public class SimulationEngineCollection : ICollectionFixture<Engine>
    {
        public const string Name = "Simulation engine";
    }
}
