// Stand-in for the simulator maker's SDK (not served by any registry): the parameter interfaces through
// which a program reads and writes the values of a simulation.
using System.ComponentModel;

namespace LaerdalSimulatorAPI
{
    /// <summary>
    /// Every parameter object implements this. ValueChanged is raised by IManikin.ProcessDataFromServer.
    /// </summary>
    public interface IValueChanged
    {
        event PropertyChangedEventHandler ValueChanged;
    }

    public interface IParameterAppValue<T> : IValueChanged
    {
        T Value { get; set; }
    }

    public interface IParameterAppEventBool : IValueChanged
    {
        bool Value { get; }

        void Trigger();
    }

    public interface IParameterModelDouble
    {
    }
}
