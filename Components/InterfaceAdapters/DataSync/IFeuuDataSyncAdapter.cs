/*
 * Interface for a data sync adapter: register a presenter, start the sync as a task, cancel it or
 * close it.
 */
using System.Threading.Tasks;
using InterfaceAdapters.Presenters;

namespace InterfaceAdapters.DataSync
{
    public interface IFeuuDataSyncAdapter
    {
        void RegisterPresenter(IEvvaNorPresenter presenter);

        Task StartSyncProcess();

        void Cancel();

        void Close();
    }
}
