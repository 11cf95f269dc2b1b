// Stand-in for the maker's Lleap.Ui.Base library: the state shown on a device card (the values the callers use).
namespace Lleap.Ui.Base.Resources.Life
{
    public enum DeviceStatus
    {
        Undefined,
        Unknown,
        Pending,
        Connected,
        Successful,
        Present,
        Failed,
        ConnectionFailure,
        Lost
    }
}
