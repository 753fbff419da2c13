/*
 * Declares fault log access: Get takes a request, and Save writes text to a path.
 */
namespace CoreComponents.UseCaseInteractors
{
    public interface IFaultLogGateway
    {
        void Get(ReadFaultLogParameters request);

        void Save(string path, string text);
    }

}
