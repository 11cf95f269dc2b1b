// Stand-in for the maker's NetParamLibCS library: the parameter types that a simulation engine's parameters are
// mirrored as.
using System;

namespace NetParamLibCS
{
    public enum ParameterType
    {
        PARAM_INT,
        PARAM_BOOL,
        PARAM_STRING
    }

    public enum SendBehavior
    {
        SEND_SYNC
    }

    public class ParameterDocValue<T> where T : IComparable<T>
    {
        public T paramValue;
    }
}
