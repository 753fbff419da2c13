    using System.Windows;
    using System.Windows.Input;

    namespace nST2.views
    {
        public partial class ExternalWindow : Window
        {
            public ExternalWindow()
            {
                InitializeComponent();
                // The class handler covers every MainView instance, so a mouse-down anywhere in
                // MainView closes this window.
                EventManager.RegisterClassHandler(typeof(MainView), Mouse.MouseDownEvent, new MouseButtonEventHandler(OnGlobalMouseDown));
                
            }

            internal void OnGlobalMouseDown(object sender, RoutedEventArgs e)
            {
                Window.GetWindow(this).Close();
            }
        }
    }
