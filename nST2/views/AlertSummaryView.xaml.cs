/*
 * Shows fault and warning counts from the alert view model, and when either count is
 * double-clicked, switches the main view model's selected tab to the Alerts section.
 */
using System.Windows.Controls;
using System.Windows.Input;
using nST2.viewmodels;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for AlertSummaryView.xaml
    /// </summary>
    public partial class AlertSummaryView : UserControl
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so both view models are resolved
        /// before InitializeComponent and the DataContext assignment.
        /// </summary>
        private readonly IAlertDisplayViewModel _alertDisplayViewModel =
            DependencyInjector.Instance.Resolve<IAlertDisplayViewModel>();

        private readonly MainViewModel _mainViewModel = DependencyInjector.Instance.Resolve<MainViewModel>();

        public AlertSummaryView()
        {
            InitializeComponent();
            DataContext = _alertDisplayViewModel;
        }

        private void Fault_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With no faults the event is left unhandled and keeps routing; otherwise the tab
            // changes and routing stops here.
            if (_alertDisplayViewModel.FaultCount == 0)
                return;
            
            _mainViewModel.SelectedTab = (int) MainSections.Alerts;
            e.Handled = true;
        }

        private void Warning_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The warning count follows the same rule: zero leaves the event unhandled and the tab
            // unchanged.
            if (_alertDisplayViewModel.WarningCount == 0)
                return;
            
            _mainViewModel.SelectedTab = (int) MainSections.Alerts;
            e.Handled = true;
        }
    }
}
