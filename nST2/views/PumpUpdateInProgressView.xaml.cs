using System.Windows.Controls;

using nST2.viewmodels;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for PumpUpdateInProgressView.xaml
    /// </summary>
    public partial class PumpUpdateInProgressView : UserControl
    {
        public PumpUpdateInProgressView()
        {
            InitializeComponent();
            // The view model comes from the shared container, so it is the same instance that
            // PumpUpdaterViewModel shows as its current page.
            var viewModel = DependencyInjector.Instance.Resolve<IPumpUpdateInProgressViewModel>();
            DataContext = viewModel;
        }
    }
}
