/*
 * Code-behind that binds the update config grid to a view model from the DependencyInjector and
 * reports the grid's current row position to that view model.
 */
using nST2.viewmodels;
using System;
using System.Windows.Controls;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for SelectPumpUpdateConfigView.xaml
    /// </summary>
    public partial class SelectPumpUpdateConfigView : UserControl
    {
        ISelectPumpUpdateConfigViewModel _viewModel;

        public SelectPumpUpdateConfigView()
        {
            InitializeComponent();
            _viewModel = DependencyInjector.Instance.Resolve<ISelectPumpUpdateConfigViewModel>();
            DataContext = _viewModel;
        }

        private void DataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            // IndexOf returns -1 when CurrentItem is null or not in Items, for example after the
            // current cell is cleared, and that -1 is passed on unchanged.
            var selectedItemIndex = ItemGrid.Items.IndexOf(ItemGrid.CurrentItem);
            _viewModel?.SelectItem(selectedItemIndex);
        }
    }
}
