    /*
     * Code-behind for the data capture selection view, which takes its view model from the
     * dependency injector and reacts to parameter checkbox clicks. Each click enables the start
     * button, then recounts the Log and Chart flags across the view model's DisplayParameters.
     * When a column's count drops to zero, its "all" header checkbox is cleared. When both counts
     * are zero, the view model's start option is also turned off.
     */
    using System.Windows;
    using System.Windows.Controls;
    using DeviceDataModel;
    using nST2.viewmodels;

    namespace nST2.views
    {
        public partial class DataCaptureControlView : UserControl
        {
            /// <summary>
            /// Rebuilt from zero by ReadCheckedCount on every click, so they never drift from the
            /// actual selections.
            /// </summary>
            private int logCheckedCount = 0;
            private int chartCheckedCount = 0;

            public DataCaptureControlView()
            {
                InitializeComponent();
                var viewModel = DependencyInjector.Instance.Resolve<IDataCaptureControlViewModel>();
                DataContext = viewModel;
            }

            private void CheckBox_Click(object sender, RoutedEventArgs e)
            {
                // Enabled first and only turned off below when the recount finds nothing selected
                // for logging or charting.
                StartDataCapture.IsEnabled = true;
                //Counting how many checkboxes are checked in order to uncheck the title checkboxes accordingly
                ReadCheckedCount();
                if (logCheckedCount == 0)
                    LogAllParams.IsChecked = false;
                if (chartCheckedCount == 0)
                    ChartAllParams.IsChecked = false;

                //If none of checkboxes are checked, all titles checkboxes are unchecked
                //Also disable start button when none of parameters are chosen for capture.
                if ((logCheckedCount + chartCheckedCount) == 0)
                {
                    (this.DataContext as DataCaptureControlViewModel).EnableStartOption = false;
                    LogAllParams.IsChecked = false;
                    ChartAllParams.IsChecked = false;
                }
            }
            public void ReadCheckedCount()
            {
                logCheckedCount = 0;
                chartCheckedCount = 0;
                // Needs DataContext to be the concrete DataCaptureControlViewModel, not just the
                // interface resolved in the constructor.
                foreach (IDataCaptureSelectedParameter item in (this.DataContext as DataCaptureControlViewModel).DisplayParameters)
                {
                    if (item.Log == true)
                    {
                        logCheckedCount++;
                    }
                    if (item.Chart == true)
                    {
                        chartCheckedCount++;
                    }
                }
            }
        }
    }
