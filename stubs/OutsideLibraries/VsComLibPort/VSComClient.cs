// Stand-in for the maker's VsComLibPort library: the client that talks to a simulator link box. No link box is
// reached from here: the client never connects, raises no event and holds no parameter value.
using System;

namespace VsComLibPort
{
    public enum VSInterface
    {
        ethernet
    }

    public enum VSParameter
    {
        ManikinType,
        ApplicationVersion,
        ProtocolVersion,
        SimmomServiceType
    }

    /// <summary>
    /// The simulator's parameters by name; none is ever received here, so every value is null.
    /// </summary>
    public class VSParameterManager
    {
        public object this[string name] => null;

        public object this[VSParameter parameter] => this[parameter.ToString()];
    }

    public class VSComClient : IDisposable
    {
        /// <summary>
        /// The callers pass the host's address, true, null and VSInterface.ethernet.
        /// </summary>
        public VSComClient(string hostName, bool flag, object arg, VSInterface vsInterface)
        {
            HostName = hostName;
        }

        public event EventHandler Connected;

        public event EventHandler Disconnected;

        public event Action<object, object, object> OnParameterChanged;

        public string HostName { get; }

        public bool IsConnected => false;

        public bool IsConnectedToSimPad => false;

        public VSParameterManager ParameterManager { get; } = new VSParameterManager();

        /// <summary>
        /// Nothing is held open, so disposing (once or more) does nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
