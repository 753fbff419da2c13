/*
 * Code-behind for the pump command control: after loading its XAML, the constructor resolves the
 * view model from the shared DependencyInjector and binds it as DataContext.
 */
using nST2.viewmodels;
using System.Windows.Controls;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for PumpCommandView.xaml
    /// </summary>
    public partial class PumpCommandView : UserControl
    {
        public PumpCommandView()
        {
            InitializeComponent();
            IPumpCommandViewModel viewModel = DependencyInjector.Instance.Resolve<IPumpCommandViewModel>();
            DataContext = viewModel;
         }
    }
}
