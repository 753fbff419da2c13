namespace PumpUpdaterInterfaces
{
    /// <summary>
    /// Scanner for the client interface board in front of the pump controller, read at the client
    /// interface register addresses.
    /// </summary>
    public interface INxdsClientInterfaceScanner : IPumpSoftwareScanner
    {
    }
}
