// Stand-in for the maker's Lleap.Common.Abstractions library: its registry access, handed on to Microsoft.Win32.Registry.
using Microsoft.Win32;

namespace Lleap.Common.Abstractions
{
    public static class RegistryAccessor
    {
        public static RegistryKey LocalMachine => Registry.LocalMachine;
    }
}
