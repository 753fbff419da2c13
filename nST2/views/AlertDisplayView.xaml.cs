/*
 * Shows the alert list, bound to the IAlertDisplayViewModel that the dependency container returns
 * when the view is constructed.
 */
using System.Windows.Controls;
using nST2.viewmodels;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for AlertDisplayView.xaml
    /// </summary>
    public partial class AlertDisplayView : UserControl
    {
        public AlertDisplayView()
        {
            InitializeComponent();
            IAlertDisplayViewModel viewModel = DependencyInjector.Instance.Resolve<IAlertDisplayViewModel>();
            DataContext = viewModel;
        }
    }
}
