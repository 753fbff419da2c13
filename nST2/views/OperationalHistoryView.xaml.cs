    /*
     * Operational history view bound to a view model that is resolved in the field initialiser,
     * before the constructor body runs. When loaded, it hooks the host window's Closing event to
     * call the view model's Close. Selecting a grid cell asks the view model for the current row's
     * parameter length, and that length then caps the text typed into a box.
     */
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using InterfaceAdapters.Presenters;

    using nST2.viewmodels;

    namespace nST2.views
    {
        public partial class OperationalHistoryView : UserControl
        {
            private IOperationalHistoryViewModel viewModel =
                DependencyInjector.Instance.Resolve<IOperationalHistoryViewModel>();
            public OperationalHistoryView()
            {
                InitializeComponent();
                DataContext = viewModel;
                this.Loaded += Form_Loaded;
            }

            private void Form_Loaded(object sender, RoutedEventArgs e)
            {
                Window.GetWindow(this).Closing += window_Closing;
            }
            private void window_Closing(object sender, CancelEventArgs e)
            {
                DependencyInjector.Instance.Resolve<IOperationalHistoryViewModel>().Close();
            }

            private void DataGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
            {
                // CurrentItem is cast directly; a null current item passes the cast and is skipped
                // below.
                var selectedItem = (ParameterDisplayData)((DataGrid)sender).CurrentItem;

                if (selectedItem != null)
                    viewModel.GetParameterLength(selectedItem.Item);
            }

            private void UIElement_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
            {
                // A length of 0 means no limit. Otherwise typing stops once the text reaches twice
                // the length, so a length of 4 allows 8 characters.
                if (viewModel.PumpIdParamLength != 0 && ((TextBox)sender).Text.Length >= viewModel.PumpIdParamLength*2)
                {
                    e.Handled = true;
                }
            }
        }
    }
