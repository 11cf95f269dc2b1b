/*
 * Declares enums used by startup and connection code: manikin types with explicit numbers,
 * delivery methods, debriefing types, manikin families and the outcomes of a restored connection.
 * Most members carry a Description attribute holding display text that can differ from the member
 * name. Only SimPadManikinType fixes its numbers; the other enums use the default 0-based
 * sequence.
 */
namespace DaltaRix.Startup
{
    /// <summary>
    /// Values are explicit and not contiguous, so the numbers rather than the declaration order
    /// identify a member. Some descriptions differ from their names, such as MCK_ADULT_FEMALE
    /// described as Nursing Anne.
    /// </summary>
    public enum SimPadManikinType
    {
        [System.ComponentModel.Description("MegaCode Kelly Basic")]
        MCK_BASIC = 2,

        [System.ComponentModel.Description("Sounds Trainer")]
        SOUNDS_TRAINER = 3,

        [System.ComponentModel.Description("MegaCode Kelly Adv.")]
        MCK_ADULT_MALE = 4,

        [System.ComponentModel.Description("Nursing Anne")]
        MCK_ADULT_FEMALE = 5,

        [System.ComponentModel.Description("MegaCode Kid")]
        MCK_CHILD = 6,

        [System.ComponentModel.Description("BP Trainer")]
        BP_TRAINER = 7,

        [System.ComponentModel.Description("Nursing Baby")]
        MCK_INFANT = 8,

        [System.ComponentModel.Description("ECG Trainer")]
        ECG_TRAINER = 9,

        [System.ComponentModel.Description("Resusci Anne Simulator")]
        RA_SIM = 20,

        [System.ComponentModel.Description("SimJunior Classic")]
        SIM_JUNIOR = 21,

        [System.ComponentModel.Description("SimMom")]
        SIM_MOM = 22,

        [System.ComponentModel.Description("Resusci Anne Advanced Skilltrainer")]
        ADV_SKILLTRAINER = 23,

        [System.ComponentModel.Description("SimNewB Classic")]
        SIM_NEW_B = 30,

        /// <summary>
        /// SIM_NEW_B_ADV shares its description with SIM_NEW_B, so looking up a member by its
        /// description text cannot tell the two apart.
        /// </summary>
        [System.ComponentModel.Description("SimNewB Classic")]
        SIM_NEW_B_ADV = 31,

        [System.ComponentModel.Description("SimMan ALS")]
        SIMMAN_ALS = 32,

        [System.ComponentModel.Description("Resusci Anne Plus")]
        RESUSCI_ANNE_PLUS = 40,

        [System.ComponentModel.Description("Resusci Baby")]
        RESUSCI_BABY = 41,

        [System.ComponentModel.Description("Resusci Anne Plus CPR-D")]
        RESUSCI_ANNE_PLUS_CPR_D = 42,

        [System.ComponentModel.Description("Resusci Junior")]
        RESUSCI_JUNIOR = 43,

        [System.ComponentModel.Description("Premature Anne")]
        PREMATURE_ANNE = 50,

        [System.ComponentModel.Description("SimBaby")]
        SimBaby2 = 100,

        [System.ComponentModel.Description("SimNewB")]
        SimNewB2 = 101,

        [System.ComponentModel.Description("Nursing Anne Simulator")]
        P77 = 150,
                        
        [System.ComponentModel.Description("MamaAnne")]
        MAMA_ANNE = 160,

        /// <summary>
        /// SIM_JUNIOR2 is declared after MAMA_ANNE, but its value 110 is lower; Enum.GetValues
        /// returns members sorted by value, so there it comes before 150 and 160.
        /// </summary>
        [System.ComponentModel.Description("SimJunior")]
        SIM_JUNIOR2 = 110,

        [System.ComponentModel.Description("SimMan3G")]
        SIMMAN3G = 200,

        [System.ComponentModel.Description("SimMan3G Trauma")]
        SIMMAN3G_TRAUMA = 201,

        [System.ComponentModel.Description("SimMan3G Mystic")]
        SIMMAN3G_MYSTIC = 202,

        [System.ComponentModel.Description("SimMan3G Essential")]
        SIMMAN3G_ESSENTIAL = 203,

        [System.ComponentModel.Description("SimMan3G Essential Bleeding")]
        SIMMAN3G_ESSENTIAL_BLEEDING = 204,

        /// <summary>
        /// NOT_DEFINED takes 255, the largest value in this enum.
        /// </summary>
        [System.ComponentModel.Description("Unknown Manikin")]
        NOT_DEFINED = 255
    }

    public enum DeliveryMethodEnum
    {
        AutomaticDelivery,
        ManualDelivery
    }
    
    /// <summary>
    /// Unknown is the first member with value 0, so it is the default of an uninitialized
    /// DebriefingType.
    /// </summary>
    public enum DebriefingType
    {
        [System.ComponentModel.Description("Unknown")]
        Unknown,
        [System.ComponentModel.Description("Session Viewer")]
        SessionViewer,
        [System.ComponentModel.Description("SimView Server")]
        SimViewServer,
        [System.ComponentModel.Description("Custom Debrief System")]
        CustomDebriefSystem
    }

    /// <summary>
    /// ManikinFamilyType has no access modifier, so it is internal to this assembly, and its
    /// members take 0 to 5 in declaration order.
    /// </summary>
    enum ManikinFamilyType : int
    {
        [System.ComponentModel.Description("SimMan 3G/Essential/Bleeding")]
        SimMan3GFamily,

        [System.ComponentModel.Description("SimNewB/ALS/SimJunior")]
        VitalSim,

        [System.ComponentModel.Description("SimPad over USB")]
        SimPadUSB,

        [System.ComponentModel.Description("SimPad")]
        SimPad,

        [System.ComponentModel.Description("SimPad Link Box")]
        LinkBox,

        [System.ComponentModel.Description("Virtual Simulator")]
        VirtualSimulator
    };

    public enum ConnectionRestoredResult
    {
        Accept,
        TryAgain,
        Fail
    };

}
