// Stand-in for the XAML axes of OxyPlot.Wpf (OxyPlot.Wpf is not served on the package registry):
// plain elements holding what the view sets; nothing is drawn.
using System.Windows;
using OxyPlot.Axes;

namespace OxyPlot.Wpf
{
    public abstract class Axis : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(Axis), new PropertyMetadata(null));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public AxisPosition Position { get; set; }

        public string Key { get; set; }

        public string StringFormat { get; set; }

        public double Minimum { get; set; } = double.NaN;

        public double Maximum { get; set; } = double.NaN;

        public bool IsZoomEnabled { get; set; } = true;

        public bool IsPanEnabled { get; set; } = true;

        public LineStyle MajorGridlineStyle { get; set; }

        public LineStyle MinorGridlineStyle { get; set; }
    }

    public class LinearAxis : Axis
    {
    }

    public class DateTimeAxis : Axis
    {
        public DateTimeIntervalType IntervalType { get; set; }
    }
}
