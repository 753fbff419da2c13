/*
 * Code-behind for the icon sidebar: it binds a view model resolved from the DependencyInjector,
 * and when the sidebar button is clicked, it asks that view model to reset the sidebar.
 */
using nST2.viewmodels;
using System.Windows;
using System.Windows.Controls;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for ShowIconsView.xaml
    /// </summary>
    public partial class ShowIconsView : UserControl
    {
        IShowIconsViewModel viewModel;

        public ShowIconsView()
        {
            InitializeComponent();
            viewModel = DependencyInjector.Instance.Resolve<IShowIconsViewModel>();
            DataContext = viewModel;
        }

        private void SideBarButtonClicked(object sender, RoutedEventArgs e)
        {
            viewModel.ResetSideBar();
        }
    }
}
