/// <summary>
/// Records which server a probe reached; SimulatorMetaInformation defaults to Unkonwn.
/// </summary>
public enum UsedServer
{
    RiApp = 0,
    McbApp = 1,
    Unkonwn = 2
}
