namespace DaltaRix.SimulatorDiscovery
{
    /// <summary>
    /// One comment on a simulator entry and its tool tip. It is saved with the simulator, so it has
    /// public setters and a parameterless constructor for the XML serializer.
    /// </summary>
    public class SimulatorMessage
    {
        public string Message { get; set; }

        public string ToolTip { get; set; }

        public SimulatorMessage()
        {
        }

        public SimulatorMessage(string message, string toolTip)
        {
            Message = message;
            ToolTip = toolTip;
        }
    }
}
