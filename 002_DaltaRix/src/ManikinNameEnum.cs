/*
 * Numbers the manikin types used across the discovery and connection code. Integers are cast
 * straight to this enum, as the 3G probe does with ManikinTypeAsInt, so renumbering a member would
 * change what a received number means.
 */
namespace DaltaRix
{
    public enum ManikinNameEnum
    {
        SimMan3G = 0,
        SimMan3GTrauma = 1,
        SimMan3GMystic = 2,
        SimMan3GEssential = 3,
        SimMan3GEssentialBleeding = 4,
        SimMomGroup = 5,
        SimMomManualDelivery = 6,
        SimMomAutomaticDelivery = 7,
        MamaAnne = 8,
        SimJunior = 9,
        SimNewB = 10,
        ALS_DEPRECATED = 11,
        SimManALS = 12,
        MCKellyAdv = 13,
        MCKellyBasic = 14,
        MCKid = 15,
        NursingAnne = 16,
        NursingKelly = 17,
        NursingKid = 18,
        NursingBaby = 19,
        PrematureAnne = 20,
        RASim = 21,
        RAAdvSkillTrainer = 22,
        SoundsTrainer = 23,
        BPTrainer = 24,
        ECGTrainer = 25,
        StandardizedPatient = 26,
        TaskTrainer = 27,
        SimBaby2 = 28,
        SimNewB2 = 29,
        P77 = 30,
        RAQCPR2_DEPRECATED = 31,
        SimJunior2 = 32,
        /// <summary>
        /// UnknownManikin is the default ManikinType of SimulatorMetaInformation.
        /// </summary>
        UnknownManikin = 33,
        SimMomGroupPortable = 34
    }
}
