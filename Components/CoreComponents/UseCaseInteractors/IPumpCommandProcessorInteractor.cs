/*
 * Declares a single Handle method that takes a pump command request.
 */
namespace CoreComponents.UseCaseInteractors
{
    public interface IPumpCommandProcessorInteractor
    {
        void Handle(PumpCommandProcessorCommand request);
    }
}
