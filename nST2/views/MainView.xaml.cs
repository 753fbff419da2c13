    /*
     * When the main view is unloaded, it closes every open application window whose data context
     * is not this view.
     */
    using System.Windows;
    using System.Windows.Controls;

    namespace nST2.views
    {
        public partial class MainView : UserControl
        {
            public MainView()
            {
                InitializeComponent();
                Unloaded += OnWindowClosed;
            }
            private void OnWindowClosed(object sender, RoutedEventArgs e)
            {
                foreach (Window w in System.Windows.Application.Current.Windows)
                {
                    // A reference comparison, so only a window whose DataContext is this very
                    // control stays open.
                    if (w.DataContext != (object)this)
                        w.Close();
                }
            }
        }
    }
