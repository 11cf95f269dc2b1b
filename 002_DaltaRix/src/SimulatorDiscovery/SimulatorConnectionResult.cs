/*
 * Holds a Simulator with an integer connection time, both set by the constructor and settable
 * later.
 */
namespace DaltaRix.SimulatorDiscovery
{
    public class SimulatorConnectionResult
    {
        public SimulatorConnectionResult(Simulator sim, int connectionTimeMs)
        {
            Simulator = sim;
            ConnectionTimeMs = connectionTimeMs;
        }

        public Simulator Simulator { get; set; }
        public int ConnectionTimeMs { get; set; }
    }
}
