    /*
     * Loads the key parameter markup and binds it to the IKeyParameterViewModel resolved from the
     * dependency injector.
     */
    using System.Windows.Controls;

    using nST2.viewmodels;

    namespace nST2.views
    {
        public partial class KeyParameterView : UserControl
        {
            public KeyParameterView()
            {
                InitializeComponent();
                var viewModel = DependencyInjector.Instance.Resolve<IKeyParameterViewModel>();
                DataContext = viewModel;
            }
        }
    }
