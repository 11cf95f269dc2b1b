// Stand-in for the simulator maker's SDK (not served by any registry): the session-log records that its
// Translation turns into text.
namespace LaerdalSimulatorAPI.SessionLog
{
    public class DrugEventType
    {
        public string DrugId { get; set; }
        public string RouteEnumId { get; set; }
        public double Dose_ISO { get; set; }
        public bool Dose_ISOSpecified { get; set; }
        public string DoseAndUnit { get; set; }
        public string ConcentrationAndUnit { get; set; }
        public bool Started { get; set; }
        public bool StartedSpecified { get; set; }
        public int CapTotalSeconds { get; set; }
        public string Alias { get; set; }
        public string Role { get; set; }
        public string Reporter { get; set; }
        public bool NotInScenario { get; set; }
        public bool NotInScenarioSpecified { get; set; }
    }

    public class InstructorFeedbackType
    {
        public TranslatableStringType Feedback { get; set; }
        public string Reporter { get; set; }
        public string Tag { get; set; }
        public string ReferencedFile { get; set; }
        public NameValueType[] Arguments { get; set; }
    }

    public class TranslatableStringType
    {
        public string Lang { get; set; }
        public string Value { get; set; }
    }

    public class NameValueType
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
