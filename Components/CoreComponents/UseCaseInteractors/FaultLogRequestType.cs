/*
 * Lists fault log requests; ReadIdentityAndHistory equals StartRead, ReadFaultLog equals StopRead,
 * and EnumerateLog equals EnumerateLogEntries.
 */
namespace CoreComponents.UseCaseInteractors
{
    public enum FaultLogRequestType
    {
        StartRead,
        StopRead,
        IdentifyClient,
        EnumerateLogEntries,
        Save,
        ReadIdentityAndHistory = StartRead,
        ReadFaultLog = StopRead,
        EnumerateLog = EnumerateLogEntries
    }
}
