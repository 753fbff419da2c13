    /*
     * Chart view bound to an IParameterChartViewModel from the dependency injector. It changes the
     * OxyPlot controller so that a left mouse press has no default action and hovering snaps to
     * and tracks data points. A button handler resets all axes, which undoes any zoom or pan.
     */
    using System.Windows.Controls;

    using OxyPlot;
    using OxyPlot.Axes;
    using OxyPlot.Wpf;

    using nST2.viewmodels;
    using System.Windows;

    namespace nST2.views
    {
        /// <summary>
        /// Has no members, so it serves only as a marker type.
        /// </summary>
        public interface IParameterChartView
        {
            
        }
        public partial class ParameterChartView : UserControl, IParameterChartView
        {
            public ParameterChartView()
            {
                InitializeComponent();
                var viewModel = DependencyInjector.Instance.Resolve<IParameterChartViewModel>();
                DataContext = viewModel;

                Plot1.ActualController.UnbindMouseDown(OxyMouseButton.Left);
                Plot1.ActualController.BindMouseEnter(PlotCommands.HoverSnapTrack);
            }

            private void ResetChartDisplay_Click(object sender, RoutedEventArgs e)
            {
                Plot1.ResetAllAxes();
            }
        }

    }
