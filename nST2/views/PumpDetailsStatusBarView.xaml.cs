/*
 * Code-behind for the pump status bar, whose view model comes from the shared DependencyInjector.
 * The Comms and About handlers each build a new view on every click. Each takes the view model
 * that the view declares as its resource keyed ViewModel, puts the view into that model's Window,
 * and shows it without blocking.
 */
using nST2.viewmodels;
using System.Windows;
using System.Windows.Controls;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for PumpDetailsStatusBarView.xaml
    /// </summary>
    public partial class PumpDetailsStatusBarView : UserControl
    {
        public PumpDetailsStatusBarView()
        {
            InitializeComponent();
            IPumpDetailsStatusBarViewModel viewModel = DependencyInjector.Instance.Resolve<IPumpDetailsStatusBarViewModel>();
            DataContext = viewModel;            
        }

        private void CommsButton_OnClick(object sender, RoutedEventArgs e)
        {
            ModbusDetailsConfigurationView view = new ModbusDetailsConfigurationView();
            // FindResource throws if no resource is keyed ViewModel, and the cast throws if that
            // resource is of another type.
            ModbusDetailsConfigurationViewModel vm = (ModbusDetailsConfigurationViewModel)view.FindResource("ViewModel");
            vm.Window.Content = view;
            vm.Window.Show();
        }

        private void AboutButton_OnClick(object sender, RoutedEventArgs e)
        {
            AboutFormView view = new AboutFormView();
            AboutFormViewModel vm = (AboutFormViewModel)view.FindResource("ViewModel");
            vm.Window.Content = view;
            vm.Window.Show();
        }
    }
}
