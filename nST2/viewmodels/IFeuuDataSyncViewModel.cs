/*
 * Contract for the Feuu data sync view, exposing only Close.
 */
namespace nST2.viewmodels
{
    public interface IFeuuDataSyncViewModel
    {
        void Close();
    }
}
