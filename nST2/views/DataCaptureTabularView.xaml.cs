    /*
     * Code-behind for the tabular capture grid that keeps it pinned to its newest row. The scroll
     * handler rebuilds the position from before the change by subtracting each delta. If the view
     * was then within 5 units of the bottom, it scrolls the last item into view, so new rows do
     * not move the view while the user is reading older ones.
     */
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using nST2.viewmodels;

    namespace nST2.views
    {
        public partial class DataCaptureTabularView : UserControl
        {
            public DataCaptureTabularView()
            {
                InitializeComponent();
                var viewModel = DependencyInjector.Instance.Resolve<IDataCaptureTabularViewModel>();
                DataContext = viewModel;
            }
            private void DataTable_ScrollChanged(Object sender, ScrollChangedEventArgs e)
            {
                try
                {

                    var o = sender as DataGrid;
                    if (e.ExtentHeight < e.ViewportHeight) //Do not scroll if no scroll bar
                        return;

                    if (o.Items.Count <= 0) // if datagrid do not have any rows just return
                        return;

                    if (e.ExtentHeightChange == 0 && e.ViewportHeightChange == 0) //Height has not changed.
                        return;

                    // Example: extent 500 after growing by 20, offset 380 and viewport 100
                    // unchanged give 380 + 100 + 5 >= 480, so the grid follows the new row.
                    double e_ExtentHeight = e.ExtentHeight - e.ExtentHeightChange;
                    double e_VerticalOffset = e.VerticalOffset - e.VerticalChange;
                    double e_ViewportHeight = e.ViewportHeight - e.ViewportHeightChange;

                    if (e_VerticalOffset + e_ViewportHeight + 5 >= e_ExtentHeight)
                    {
                        o.ScrollIntoView(o.Items[o.Items.Count - 1]);
                    }
                }
                catch { }
            }
        }
    }
