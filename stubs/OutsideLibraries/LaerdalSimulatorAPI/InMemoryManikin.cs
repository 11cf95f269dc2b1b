// Stand-in for the simulator maker's SDK (not served by any registry): the manikin that Tools.CreateManikin
// hands out. The simulation engine it talks to is a host program that is not rebuilt: here it is the engine
// stand-in (stubs/SimulationEngine). Its parameters are kept in memory and take the changes the engine sends;
// engines are discovered over mDNS (_simse._tcp).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using MDNSServices;
using NetClientLib;

namespace LaerdalSimulatorAPI
{
    internal class InMemoryManikin : IManikin
    {
        private readonly Dictionary<string, InMemoryParameter> parameters = new Dictionary<string, InMemoryParameter>();
        private EngineConnection connection;
        private BonjourResolver resolver;

        public bool IsConnected
        {
            get { return connection?.IsConnected ?? false; }
        }

        /// <summary>
        /// Connects to the engine at that address: false when none answers.
        /// </summary>
        public bool Connect(string ipAddress)
        {
            EngineConnection opened = EngineConnection.Open(ipAddress, EngineConnection.DefaultPort);
            if (opened == null)
            {
                return false;
            }
            opened.Changed += Apply;
            connection = opened;
            return true;
        }

        public void Disconnect()
        {
            connection?.Close();
            connection = null;
        }

        public bool CheckConnection()
        {
            return IsConnected;
        }

        public string[] GetClientList()
        {
            return connection?.Ask("clients", "clients")?.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0];
        }

        public ManikinNameEnum GetManikinType()
        {
            string name = connection?.Ask("type", "type");
            ManikinNameEnum type;
            return name != null && Enum.TryParse(name, out type) ? type : ManikinNameEnum.Unknown;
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

        /// <summary>
        /// Takes a change sent by the engine; one for a parameter not asked for yet, or whose type does not fit its
        /// text, is left out.
        /// </summary>
        private void Apply(string name, string text)
        {
            lock (parameters)
            {
                InMemoryParameter parameter;
                try
                {
                    if (parameters.TryGetValue(name, out parameter))
                    {
                        parameter.Apply(text);
                    }
                }
                catch (Exception)
                {
                    // Not of the parameter's type.
                }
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
            StopDiscovery();
            resolver = new BonjourResolver(new List<string> { "_simse._tcp" });
            resolver.Connect();
        }

        public void StopDiscovery()
        {
            resolver?.Disconnect();
            resolver = null;
        }

        /// <summary>
        /// Each engine found: its computer name (the service instance's name up to ';') and addresses.
        /// </summary>
        public IEnumerable<ManikinInfo> GetDiscoveryList()
        {
            IEnumerable<MDNSServiceItem> found = resolver?.GetServiceList().Values ?? Enumerable.Empty<MDNSServiceItem>();
            return found.Select(service => new ManikinInfo
            {
                ComputerName = service.FullName.Split(';', '.')[0],
                AddressList = service.Addresses.Select(location => Tuple.Create(location.IPAddress)).ToList()
            }).ToList();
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

        /// <summary>
        /// Sets the value from the text of a change the engine sent.
        /// </summary>
        internal abstract void Apply(string text);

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

        internal override void Apply(string text)
        {
            Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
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

        /// <summary>
        /// Each event the engine sends is raised, also with the value it already had.
        /// </summary>
        internal override void Apply(string text)
        {
            Value = bool.Parse(text);
            MarkChanged();
        }
    }
}
