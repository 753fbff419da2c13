namespace PumpUpdaterInterfaces
{
    /// <summary>
    /// Scanner for the pump controller (drive) itself, read at its own register addresses.
    /// </summary>
    public interface INextSoftwareScanner : IPumpSoftwareScanner
    {
    }
}
