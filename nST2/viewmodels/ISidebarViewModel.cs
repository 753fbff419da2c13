/*
 * Sidebar contract combining Caliburn.Micro activation hooks with a boolean toggle.
 */
using Caliburn.Micro;

namespace nST2.viewmodels
{
    public interface ISidebarViewModel : IActivate, IDeactivate, ViewModelBase
    {
        void ActiveSidebarToggle(bool toggleStatus);
    }
}
