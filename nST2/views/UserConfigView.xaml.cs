/*
 * Code-behind for user configuration: it binds a view model from the DependencyInjector and, once
 * loaded, hooks the hosting window's Closing event so the view model's Close runs when that window
 * closes.
 */
using nST2.viewmodels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for UserConfigView.xaml
    /// </summary>
    public partial class UserConfigView : UserControl
    {
        public UserConfigView()
        {
            InitializeComponent();
            IUserConfigViewModel viewModel = DependencyInjector.Instance.Resolve<IUserConfigViewModel>();
            DataContext = viewModel;
            Loaded += Form_Loaded;
         }

        private void Form_Loaded(object sender, RoutedEventArgs e)
        {
            // This is done in Loaded and not in the constructor, because GetWindow finds no window
            // until the control sits inside one. Each further Loaded event adds another handler.
            Window.GetWindow(this).Closing += window_Closing;
        }

        private void window_Closing(object sender, CancelEventArgs e)
        {
            // The view model is resolved again here instead of read from DataContext, so this
            // reaches the bound object only if the injector returns one shared instance.
            DependencyInjector.Instance.Resolve<IUserConfigViewModel>().Close();
        }
    }
}
