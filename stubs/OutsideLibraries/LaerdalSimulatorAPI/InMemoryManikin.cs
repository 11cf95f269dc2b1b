// Stand-in for the simulator maker's SDK (not served by any registry): the manikin that Tools.CreateManikin
// hands out. The simulation engine it would talk to is a host program that is not rebuilt, so it never
// connects, lists no clients and discovers nothing; its parameters are kept in memory.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LaerdalSimulatorAPI
{
    internal class InMemoryManikin : IManikin
    {
        private readonly Dictionary<string, InMemoryParameter> parameters = new Dictionary<string, InMemoryParameter>();

        public bool IsConnected
        {
            get { return false; }
        }

        /// <summary>
        /// No simulation engine runs here to answer, so connecting always fails.
        /// </summary>
        public bool Connect(string ipAddress)
        {
            return false;
        }

        public void Disconnect()
        {
        }

        public bool CheckConnection()
        {
            return IsConnected;
        }

        public string[] GetClientList()
        {
            return new string[0];
        }

        public ManikinNameEnum GetManikinType()
        {
            return ManikinNameEnum.Unknown;
        }

        /// <summary>
        /// The same name always gives the same parameter object.
        /// </summary>
        public IParameterAppValue<T> GetParameterAppValue<T>(string name)
        {
            return (IParameterAppValue<T>)GetParameter(name, () => new AppValue<T>());
        }

        public IParameterAppEventBool GetParameterAppEventBool(string name)
        {
            return (IParameterAppEventBool)GetParameter(name, () => new AppEventBool());
        }

        private InMemoryParameter GetParameter(string name, System.Func<InMemoryParameter> create)
        {
            lock (parameters)
            {
                InMemoryParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = create();
                    parameters[name] = parameter;
                }
                return parameter;
            }
        }

        public void ProcessDataFromServer()
        {
            List<InMemoryParameter> changed;
            lock (parameters)
            {
                changed = parameters.Values.Where(p => p.TakeChanged()).ToList();
            }
            foreach (InMemoryParameter parameter in changed)
            {
                parameter.RaiseValueChanged();
            }
        }

        public void StartDiscovery()
        {
        }

        public void StopDiscovery()
        {
        }

        public IEnumerable<ManikinInfo> GetDiscoveryList()
        {
            return new ManikinInfo[0];
        }
    }

    internal abstract class InMemoryParameter : IValueChanged
    {
        private bool changed;

        public event PropertyChangedEventHandler ValueChanged;

        protected void MarkChanged()
        {
            lock (this)
            {
                changed = true;
            }
        }

        /// <summary>
        /// Tells whether the value changed since the last call.
        /// </summary>
        internal bool TakeChanged()
        {
            lock (this)
            {
                bool wasChanged = changed;
                changed = false;
                return wasChanged;
            }
        }

        internal void RaiseValueChanged()
        {
            ValueChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
        }
    }

    internal class AppValue<T> : InMemoryParameter, IParameterAppValue<T>
    {
        private T value;

        public T Value
        {
            get { return value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    this.value = value;
                    MarkChanged();
                }
            }
        }
    }

    internal class AppEventBool : InMemoryParameter, IParameterAppEventBool
    {
        public bool Value { get; private set; }

        public void Trigger()
        {
            if (!Value)
            {
                Value = true;
                MarkChanged();
            }
        }
    }
}
