using System.Windows.Controls;

using nST2.viewmodels;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for BearingConditioningView.xaml
    /// </summary>
    public partial class BearingConditioningView : UserControl
    {
        public BearingConditioningView()
        {
            InitializeComponent();
            // The view model comes from the shared container and becomes the DataContext.
            var viewModel = DependencyInjector.Instance.Resolve<IBearingConditioningViewModel>();
            DataContext = viewModel;
        }
    }
}
