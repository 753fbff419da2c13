/*
 * Interface for a cache of parameter objects keyed by name, with check, add and get.
 */
namespace InterfaceAdapters
{
    public interface IParameterDataCache
    {
        bool ContainsParameter(string parameterName);

        void AddParameter(string parameterName, object parameter);

        object GetParameter(string parameterName);
    }
}
