namespace DaltaRix.Startup
{
    /// <summary>
    /// The debrief system chosen for the session, saved with the startup state.
    /// </summary>
    public class Debriefing
    {
        public bool IsEnabled { get; set; }

        public string Name { get; set; }
    }
}
