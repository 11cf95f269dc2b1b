// Stand-in for the simulator maker's SDK (not served by any registry): the connection to a simulation
// engine and its parameters.
using System.Collections.Generic;

namespace LaerdalSimulatorAPI
{
    public interface IManikin
    {
        bool IsConnected { get; }

        bool Connect(string ipAddress);

        void Disconnect();

        bool CheckConnection();

        /// <summary>
        /// One entry per client program of the engine, as "program✂host".
        /// </summary>
        string[] GetClientList();

        ManikinNameEnum GetManikinType();

        IParameterAppValue<T> GetParameterAppValue<T>(string name);

        IParameterAppEventBool GetParameterAppEventBool(string name);

        /// <summary>
        /// Raises ValueChanged on each parameter whose value changed since the last call.
        /// </summary>
        void ProcessDataFromServer();

        void StartDiscovery();

        void StopDiscovery();

        IEnumerable<ManikinInfo> GetDiscoveryList();
    }
}
