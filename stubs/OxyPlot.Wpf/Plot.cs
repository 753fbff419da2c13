// Stand-in for OxyPlot.Wpf.Plot (OxyPlot.Wpf is not served on the package registry): a plain WPF
// control holding the series and axes declared in XAML and the members the program calls. It draws nothing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]
[assembly: XmlnsPrefix("http://oxyplot.org/wpf", "oxy")]

namespace OxyPlot.Wpf
{
    [ContentProperty("Series")]
    public class Plot : Control
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(Plot), new PropertyMetadata(null));

        private readonly PlotController _defaultController = new PlotController();

        public Plot()
        {
            Series = new ObservableCollection<Series>();
            Axes = new ObservableCollection<Axis>();
            Series.CollectionChanged += (s, e) => Adopt(e.NewItems);
            Axes.CollectionChanged += (s, e) => Adopt(e.NewItems);
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public ObservableCollection<Series> Series { get; }

        public ObservableCollection<Axis> Axes { get; }

        /// <summary>
        /// The controller set by the user, or the default one.
        /// </summary>
        public IPlotController Controller { get; set; }

        public IPlotController ActualController => Controller ?? _defaultController;

        /// <summary>
        /// Nothing is zoomed or panned in the stand-in, so there is nothing to reset.
        /// </summary>
        public void ResetAllAxes()
        {
        }

        public void InvalidatePlot(bool updateData = true)
        {
        }

        /// <summary>
        /// Series and axes become logical children, so their bindings see the plot's DataContext.
        /// </summary>
        private void Adopt(System.Collections.IList items)
        {
            if (items == null)
                return;
            foreach (var item in items)
                AddLogicalChild(item);
        }
    }
}
