// Stand-in for the maker's LLEAPGattClient library: a simulator found over Bluetooth LE. The stand-in BLEManager
// finds none, so no instance is ever made.
namespace LLEAPGattClient
{
    public class BLEDevice
    {
        /// <summary>
        /// The product IDs the callers name. The last one is 0x000f0000, the value the callers compare against.
        /// </summary>
        public enum BluetoothProductID
        {
            Premature_Anne,
            Sim_Mom_Group,
            Sim_Junior,
            Sim_Junior2,
            Sim_New_B,
            RASim_Model,
            RA_Adv_Skill_Trainer,
            Sim_Man_ALS,
            Sim_Baby_Dynamic,
            Sim_Newb_Dynamic,
            Nursing_Anne_Adult,
            Nursing_Anne_Start,
            Nursing_Kid,
            Nursing_Anne_Simple_Bluetooth,
            Nursing_Kid2,
            Nursing_Baby_Preemie,
            P77_Bluetooth_Model,
            Sounds_Trainer,
            ECG_Trainer,
            BP_Trainer,
            SimMan3G,
            SimMan3GTrauma,
            SimMan3GMystic,
            SimMan3GEssential,
            SimMan3GEssentialBleeding,
            MamaAnne,
            Lung,
            ALSTrainer,
            InfantLUCASSimulator,
            LUCASTrainer,
            NursingKidTrainer,
            MCKidTrainer,
            NursingBabyTrainer,
            MyanistSimulator,
            MyanistTrainer,
            VitalSims,
            SimulationUpgrade,
            HeartMate,
            Laryngectomy,
            PreemieHaZelTrainer,
            LeonardoSimulator,
            OtoScopeTrainer,
            LeonardoTrainer,
            IrwinSimulator,
            CurveTrainer,
            DefaultBabyTrainer,
            DefaultChildTrainer,
            LargeAudultManikin,
            MediumAdultManikin,
            SmallAdultManikin,
            VsiFirmwareUpdate,
            Vs2HardwareDevice,
            VsiChildManikin,
            VsiBabyManikin,
            LinkboxPlus = 0x000f0000
        }

        public string SerialNumber { get; }

        public string BLEName { get; }

        public BluetoothProductID ProductID { get; }

        public bool IsUpdating { get; }
    }
}
