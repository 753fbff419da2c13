    using System.Windows;
    using System.Windows.Input;

    namespace nST2.views
    {
        public partial class ExternalWindow : Window
        {
            /// <summary>
            /// Static, so one event is shared by every open ExternalWindow and a single mouse-down
            /// in MainView closes all of them.
            /// </summary>
            private static event MouseButtonEventHandler GlobalMouseDown;

            static ExternalWindow()
            {
                // The static constructor runs once per type, so the class handler is registered
                // once; the lambda reads GlobalMouseDown when it fires, which picks up windows
                // subscribed later.
                EventManager.RegisterClassHandler(typeof(MainView), Mouse.MouseDownEvent, new MouseButtonEventHandler((s, e) => GlobalMouseDown?.Invoke(s, e)));
            }

            public ExternalWindow()
            {
                InitializeComponent();
                // The class handler covers every MainView instance, so a mouse-down anywhere in
                // MainView closes this window.
                GlobalMouseDown += OnGlobalMouseDown;
                // Unsubscribing on close releases the static event's reference to this window, so
                // a closed window is not kept alive or closed again.
                Closed += (s, e) => GlobalMouseDown -= OnGlobalMouseDown;
                
            }

            internal void OnGlobalMouseDown(object sender, RoutedEventArgs e)
            {
                Window.GetWindow(this).Close();
            }
        }
    }
