using System.Runtime.CompilerServices;

// The connect rules (SimulatorConnectionAllowance, the version checks of discovery) are internal.
[assembly: InternalsVisibleTo("Tests")]
