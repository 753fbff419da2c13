    /*
     * Loads the hidden gauge markup and binds it to the IHiddenGaugeViewModel resolved from the
     * dependency injector.
     */
    using System.Windows.Controls;

    using nST2.viewmodels;

    namespace nST2.views
    {
        public partial class HiddenGaugeView : UserControl
        {
            public HiddenGaugeView()
            {
                InitializeComponent();
                var viewModel = DependencyInjector.Instance.Resolve<IHiddenGaugeViewModel>();
                DataContext = viewModel;
            }
        }
    }
