/*
 * Operational history request kinds: read, write or cancel, numbered zero to two.
 */
namespace CoreComponents.UseCaseInteractors
{
    public enum OperationalHistoryRequestType      
    {
        READ,
        WRITE,
        CANCEL
    }
}
