/*
 * Code-behind for choosing the pump update type. Two radio buttons choose between updating
 * software and parameters, or updating parameters only. Two buttons ask the view model, which is
 * resolved from the DependencyInjector, to select a software image or a parameter set.
 */
using nST2.viewmodels;
using System.Windows;
using System.Windows.Controls;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for SelectPumpUpdateTypeView.xaml
    /// </summary>
    public partial class SelectPumpUpdateTypeView : UserControl
    {
        ISelectPumpUpdateTypeViewModel _viewModel;

        public SelectPumpUpdateTypeView()
        {
            InitializeComponent();
            _viewModel = DependencyInjector.Instance.Resolve<ISelectPumpUpdateTypeViewModel>();
            DataContext = _viewModel;

            // This makes software-and-parameters the default choice, and it runs after _viewModel
            // is assigned, so any Checked handler that uses _viewModel finds it set.
            Button1.IsChecked = true;
        }

        /// <summary>
        /// This handler checks both buttons instead of the sender, so one handler serves both of
        /// them. If neither button is checked, nothing is called.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (Button1.IsChecked == true)
            {
                _viewModel.UpdateSoftwareAndParameters();
            }
            else if (Button2.IsChecked == true)
            {
                _viewModel.UpdateParameters();
            }
        }

        private void SelectSoftware_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.SelectSoftware();
        }

        private void SelectParameterSet_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.SelectParameterSet();
        }
    }
}
