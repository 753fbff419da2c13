    /*
     * Binds the view to an IFeuuDataSyncViewModel from the dependency injector and, once loaded,
     * hooks the hosting window's Closing event so the view model's Close runs when that window
     * closes.
     */
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using nST2.viewmodels;

    namespace nST2.views
    {
        public partial class FeuuDataSyncView : UserControl
        {
            public FeuuDataSyncView()
            {
                InitializeComponent();
                var viewModel = DependencyInjector.Instance.Resolve<IFeuuDataSyncViewModel>();
                DataContext = viewModel;
                this.Loaded += Form_Loaded;
            }

            private void Form_Loaded(object sender, RoutedEventArgs e)
            {
                // Done on Loaded because the control has no host window until it is in the visual
                // tree.
                Window.GetWindow(this).Closing += window_Closing;
            }
            private void window_Closing(object sender, CancelEventArgs e)
            {
                DependencyInjector.Instance.Resolve<IFeuuDataSyncViewModel>().Close();
            }
        }
    }
