using System;
using DaltaRix.Wizard;

namespace DaltaRix.SimulatorDiscovery.SimulatorMeta
{
    /// <summary>
    /// Defaults describe an unknown simulator with empty versions.
    /// </summary>
    public class SimulatorMetaInformation
    {
        public ManikinNameEnum ManikinType { get; set; } = ManikinNameEnum.UnknownManikin;
        public string ApplicationVersion { get; set; } = String.Empty;
        public string ProtocolVersion { get; set; } = String.Empty;
        public UsedServer ServerType { get; set; } = UsedServer.Unkonwn;
        /// <summary>
        /// Defaults to false (real), not null (unknown).
        /// </summary>
        public bool? IsVirtual { get; set; } = false; // null means unknown, false means real manikin (or simulate for mcbapp), true means virtual manikin (or simulate for mcbapp)
    }
}
