/*
 * Holds a sidebar and, through ResetSideBar, switches it back to the devices page by passing false
 * to its toggle.
 */
using Caliburn.Micro;
using InterfaceAdapters;

namespace nST2.viewmodels
{
    public class ShowIconsViewModel : Screen, IShowIconsViewModel
    {
        public SideBarViewModel Sidebar { get; }
        
        public ShowIconsViewModel()
        {
            this.Sidebar = new SideBarViewModel();
        }

        public void ResetSideBar()
        {
            this.Sidebar.ActiveSidebarToggle(false);
        }
    }
}
