/*
 * Icon panel contract on ViewModelBase with a single ResetSideBar action.
 */
namespace nST2.viewmodels
{
    public interface IShowIconsViewModel : ViewModelBase
    {
        void ResetSideBar();
    }
}
