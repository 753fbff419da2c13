/*
 * Monitoring requests; NotSpecified is zero, so a default value means no request.
 */
namespace CoreComponents.UseCaseInteractors
{
    public enum PumpMonitorRequestType
    {
        NotSpecified = 0,
        StartUpdateMonitoring,
        StopUpdateMonitoring,
    }
}
