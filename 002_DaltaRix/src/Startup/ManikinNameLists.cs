using System.Collections.Generic;

namespace DaltaRix.Startup
{
    /// <summary>
    /// Groups of manikin types as the discovery and start code sorts them.
    /// </summary>
    public static class ManikinNameLists
    {
        /// <summary>
        /// The SimMan 3G family, which the alive data path treats as real manikins.
        /// </summary>
        public static readonly HashSet<ManikinNameEnum> SimMan3GSimulators = new HashSet<ManikinNameEnum>
        {
            ManikinNameEnum.SimMan3G,
            ManikinNameEnum.SimMan3GTrauma,
            ManikinNameEnum.SimMan3GMystic,
            ManikinNameEnum.SimMan3GEssential,
            ManikinNameEnum.SimMan3GEssentialBleeding,
        };

        /// <summary>
        /// The birthing simulators, the only ones allowed in EFM mode.
        /// </summary>
        public static readonly HashSet<ManikinNameEnum> SimMomSimulators = new HashSet<ManikinNameEnum>
        {
            ManikinNameEnum.SimMomGroup,
            ManikinNameEnum.SimMomManualDelivery,
            ManikinNameEnum.SimMomAutomaticDelivery,
            ManikinNameEnum.MamaAnne,
            ManikinNameEnum.SimMomGroupPortable,
        };

        /// <summary>
        /// The RA simulators, shown in the virtual list only when asked for.
        /// </summary>
        public static readonly HashSet<ManikinNameEnum> RASimManikins = new HashSet<ManikinNameEnum>
        {
            ManikinNameEnum.RASim,
            ManikinNameEnum.RAAdvSkillTrainer,
        };

        /// <summary>
        /// Types that CanConnect always refuses (PrematureAnne everywhere but the patient monitor);
        /// they are listed only when discovery is not limited to LLEAP simulators.
        /// </summary>
        public static readonly HashSet<ManikinNameEnum> NonLLEAPSimulators = new HashSet<ManikinNameEnum>
        {
            ManikinNameEnum.MCKellyAdv,
            ManikinNameEnum.MCKellyBasic,
            ManikinNameEnum.MCKid,
            ManikinNameEnum.NursingAnne,
            ManikinNameEnum.NursingKelly,
            ManikinNameEnum.NursingKid,
            ManikinNameEnum.NursingBaby,
            ManikinNameEnum.PrematureAnne,
            ManikinNameEnum.SoundsTrainer,
            ManikinNameEnum.BPTrainer,
            ManikinNameEnum.ECGTrainer,
        };

        /// <summary>
        /// Link box types that a LLEAP start action handles (see GetStartAction).
        /// </summary>
        public static readonly HashSet<ManikinNameEnum> AllowedLinuxSimulators = new HashSet<ManikinNameEnum>
        {
            ManikinNameEnum.SimMan3G,
            ManikinNameEnum.SimMan3GTrauma,
            ManikinNameEnum.SimMan3GMystic,
            ManikinNameEnum.SimMan3GEssential,
            ManikinNameEnum.SimMan3GEssentialBleeding,
            ManikinNameEnum.SimMomGroup,
            ManikinNameEnum.SimMomManualDelivery,
            ManikinNameEnum.SimMomAutomaticDelivery,
            ManikinNameEnum.SimMomGroupPortable,
            ManikinNameEnum.MamaAnne,
            ManikinNameEnum.SimJunior,
            ManikinNameEnum.SimNewB,
            ManikinNameEnum.SimManALS,
            ManikinNameEnum.RASim,
            ManikinNameEnum.RAAdvSkillTrainer,
            ManikinNameEnum.SimBaby2,
            ManikinNameEnum.SimNewB2,
            ManikinNameEnum.P77,
            ManikinNameEnum.SimJunior2,
        };

        /// <summary>
        /// Types the local engine is not started as: the non-LLEAP types and the unknown type.
        /// </summary>
        public static readonly HashSet<ManikinNameEnum> NonVirtualManikins = new HashSet<ManikinNameEnum>(NonLLEAPSimulators)
        {
            ManikinNameEnum.UnknownManikin,
        };

        /// <summary>
        /// Deprecated types, never listed.
        /// </summary>
        public static readonly HashSet<ManikinNameEnum> HiddenDiscoveredSimulators = new HashSet<ManikinNameEnum>
        {
            ManikinNameEnum.ALS_DEPRECATED,
            ManikinNameEnum.RAQCPR2_DEPRECATED,
        };

        /// <summary>
        /// Left out of the virtual choice: the deprecated types, the standardized patient and task
        /// trainer (started from their own entries) and the birthing variants that the
        /// delivery-method step picks.
        /// </summary>
        public static readonly HashSet<ManikinNameEnum> HiddenSimulators = new HashSet<ManikinNameEnum>(HiddenDiscoveredSimulators)
        {
            ManikinNameEnum.StandardizedPatient,
            ManikinNameEnum.TaskTrainer,
            ManikinNameEnum.SimMomManualDelivery,
            ManikinNameEnum.SimMomAutomaticDelivery,
            ManikinNameEnum.SimMomGroupPortable,
        };
    }
}
