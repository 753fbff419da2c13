    /*
     * Binds the Modbus communication settings view to a view model from the dependency injector
     * and forwards its restore and save buttons to that view model.
     */
    using System.Windows;

    namespace nST2.views
    {
        using System.Windows.Controls;

        using nST2.viewmodels;

        public partial class ModbusDetailsConfigurationView : UserControl
        {
            /// <summary>
            /// Kept as a field so the click handlers act on the same instance that was set as
            /// DataContext.
            /// </summary>
            private IModbusDetailsConfigurationViewModel viewModel = null;
            public ModbusDetailsConfigurationView()
            {
                InitializeComponent();
                viewModel = DependencyInjector.Instance.Resolve<IModbusDetailsConfigurationViewModel>();
                DataContext = viewModel;
            }

            private void Restore_Defaults(object sender, RoutedEventArgs e)
            {
                viewModel.RestoreCommsDefaults();
                // After the restore, each combo box selection is set by hand from the view model's
                // restored values, so the visible choices match the defaults.
                this.cmbDeviceID.SelectedItem = viewModel.SelectedDeviceAddress;
                this.cmbDeviceBaudRate.SelectedItem = viewModel.SelectedBaudRate;
                this.cmbDeviceMinAddress.SelectedItem = viewModel.MinDeviceAddress;
                this.cmbDeviceMaxAddress.SelectedItem = viewModel.MaxDeviceAddress;
            }

            private void Save_Settings(object sender, RoutedEventArgs e)
            {
                viewModel.SaveCommsData();
            }
        }
    }
