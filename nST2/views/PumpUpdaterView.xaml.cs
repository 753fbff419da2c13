/*
 * Code-behind for the pump updater control: after loading its XAML, it resolves the updater view
 * model from the DependencyInjector and keeps it both in a field and as the DataContext.
 */
using nST2.viewmodels;
using System.Windows.Controls;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for PumpUpdaterView.xaml
    /// </summary>
    public partial class PumpUpdaterView : UserControl
    {
        private IPumpUpdaterViewModel viewModel;

        public PumpUpdaterView()
        {
            InitializeComponent();            
            viewModel = DependencyInjector.Instance.Resolve<IPumpUpdaterViewModel>();
            DataContext = viewModel;
        }
    }
}
