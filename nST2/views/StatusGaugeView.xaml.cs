/*
 * Code-behind for the status gauge: after loading its XAML, the constructor resolves the gauge
 * view model from the shared DependencyInjector and binds it as DataContext.
 */
using nST2.viewmodels;
using System.Windows.Controls;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for StatusGaugeView.xaml
    /// </summary>
    public partial class StatusGaugeView : UserControl
    {
        public StatusGaugeView()
        {
            InitializeComponent();
            IStatusGaugeViewModel viewModel = DependencyInjector.Instance.Resolve<IStatusGaugeViewModel>();
            DataContext = viewModel;                        
        }
    }
}
