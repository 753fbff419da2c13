/*
 * Declares handling a fault log read request and cancelling it.
 */
namespace CoreComponents.UseCaseInteractors
{
    public interface IReadFaultLogInteractor
    {
        void HandleRequest(ReadFaultLogParameters request);

        void Cancel();
    }
}
