/*
 * Declares saving a fault log from a single SaveFaultLogRequest.
 */
namespace CoreComponents.UseCaseInteractors
{
    public interface ISaveFaultLogInteractor
    {
        void Save(SaveFaultLogRequest request);
    }
}
