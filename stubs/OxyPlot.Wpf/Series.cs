// Stand-in for the XAML series of OxyPlot.Wpf (OxyPlot.Wpf is not served on the package registry):
// plain elements holding what the view binds; nothing is drawn.
using System.Collections;
using System.Windows;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    public abstract class Series : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(Series), new PropertyMetadata(null));

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(Series), new PropertyMetadata(null));

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(Series), new PropertyMetadata(Colors.Transparent));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public string TrackerFormatString { get; set; }
    }

    public class LineSeries : Series
    {
        public string DataFieldX { get; set; }

        public string DataFieldY { get; set; }

        public double StrokeThickness { get; set; } = 2;

        public MarkerType MarkerType { get; set; }

        public double MarkerSize { get; set; } = 3;

        public string XAxisKey { get; set; }

        public string YAxisKey { get; set; }
    }
}
