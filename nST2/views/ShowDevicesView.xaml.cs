/*
 * Code-behind for the device list, which forwards three user gestures to the view model: a left
 * click on a text block calls Select, the mouse entering calls DisplayToolTip, and a menu item
 * calls DisconnectDevice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using nST2.viewmodels;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for ShowDevicesView.xaml
    /// </summary>
    public partial class ShowDevicesView : UserControl
    {
        /// <summary>
        /// The view model is resolved in the field initializer, so it exists before the constructor
        /// body and InitializeComponent run.
        /// </summary>
        IShowDevicesViewModel viewModel = DependencyInjector.Instance.Resolve<IShowDevicesViewModel>();
        public ShowDevicesView()
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            viewModel.Select();
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            viewModel.DisplayToolTip();
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.DisconnectDevice();
        }
    }
}
