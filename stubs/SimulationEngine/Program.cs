// Stand-in for a simulation engine: runs it on 127.0.0.1 until its standard input ends.
// Usage: mono SimulationEngine.exe, then one line at a time:
//   NAME=VALUE     sets a parameter and sends the change to every connected client
//   clients=A;B    sets the client list (entries as "PatientMonitorApplication.exe✂<host name>")
using System;
using System.Text;

namespace SimulationEngine
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.InputEncoding = new UTF8Encoding(false);
            Console.OutputEncoding = new UTF8Encoding(false);
            using (Engine engine = new Engine())
            {
                Console.WriteLine("Simulation engine (" + Engine.ManikinType + ") on 127.0.0.1:" + Engine.Port + ", announced as " + engine.InstanceName);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    Console.WriteLine(engine.Take(line));
                }
            }
        }
    }
}
