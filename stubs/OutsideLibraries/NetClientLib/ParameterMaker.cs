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
        /// The engine's value of the parameter, as a ParameterDocValue of int, bool or string, whichever its text
        /// reads as; null when nothing is connected or the engine has no such parameter.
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
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return new ParameterDocValue<int> { paramValue = number };
            }
            if (bool.TryParse(text, out flag))
            {
                return new ParameterDocValue<bool> { paramValue = flag };
            }
            return new ParameterDocValue<string> { paramValue = text };
        }
    }
}
