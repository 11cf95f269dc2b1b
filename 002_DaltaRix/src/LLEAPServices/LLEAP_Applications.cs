/*
 * Numbers the LLEAP application kinds with explicit, non-contiguous values. Each member maps to
 * its protobuf name through OriginalName, and None is the zero default.
 */
namespace LLEAPServices
{
    public enum LLEAP_Applications
    {
        [Google.Protobuf.Reflection.OriginalName("None")]
        None = 0,
        [Google.Protobuf.Reflection.OriginalName("InstructorApplication")]
        InstructorApplication = 1,
        [Google.Protobuf.Reflection.OriginalName("PatientMonitor")]
        PatientMonitor = 4,
        [Google.Protobuf.Reflection.OriginalName("LanguageSelector")]
        LanguageSelector = 7,
        [Google.Protobuf.Reflection.OriginalName("SimViewer")]
        SimViewer = 10
    }
}
