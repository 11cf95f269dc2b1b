// Stand-in for the maker's NetClientLib library (its parameter maker): parameters mirrored from the simulation engine
// that NetClientManager is connected to.
using System.Globalization;
using NetParamLibCS;

namespace NetClientLib
{
    public class ParameterMaker
    {
        private static readonly ParameterMaker sInstance = new ParameterMaker();

        public static ParameterMaker sGet()
        {
            return sInstance;
        }

        /// <summary>
        /// The engine's value of the parameter, as a ParameterDocValue of the type asked (int, bool or string); null
        /// when nothing is connected, the engine has no such parameter or its text does not read as that type.
        /// </summary>
        public object createServerMirrorParameter(string path, string name, ParameterType type, SendBehavior sendBehavior)
        {
            string text = NetClientManager.sGet().Ask("get " + name, "value");
            if (text == null)
            {
                return null;
            }
            int number;
            bool flag;
            switch (type)
            {
                case ParameterType.PARAM_INT:
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? new ParameterDocValue<int> { paramValue = number } : null;
                case ParameterType.PARAM_BOOL:
                    return bool.TryParse(text, out flag) ? new ParameterDocValue<bool> { paramValue = flag } : null;
                default:
                    return new ParameterDocValue<string> { paramValue = text };
            }
        }
    }
}
