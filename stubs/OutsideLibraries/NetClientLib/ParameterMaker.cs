// Stand-in for the maker's NetClientLib library (its parameter maker): parameters mirrored from a connected simulation
// engine. No engine is connected here, so there is nothing to mirror.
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
        /// No server to mirror: null.
        /// </summary>
        public object createServerMirrorParameter(string path, string name, ParameterType type, SendBehavior sendBehavior)
        {
            return null;
        }
    }
}
