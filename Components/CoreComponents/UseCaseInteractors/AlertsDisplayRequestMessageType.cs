/*
 * Alert processing requests; StartDataCapture shares PERFORM_ALERTS_PROCESSING's value, so they
 * compare equal.
 */
namespace CoreComponents.UseCaseInteractors
{
    public enum AlertsDisplayRequestMessageType
    {
        PERFORM_ALERTS_PROCESSING,
        STOP_ALERTS_PROCESSING,
        StartDataCapture = PERFORM_ALERTS_PROCESSING
    }
}
