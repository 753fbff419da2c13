namespace PumpUpdaterInterfaces
{
    /// <summary>
    /// The message dispatcher for the client interface board; the requests are those of
    /// IPumpMessageDispatcher, sent to the client interface register addresses.
    /// </summary>
    public interface IClientInterfaceMessageDispatcher : IPumpMessageDispatcher
    {
    }
}
