    /*
     * Loads the fault log markup and binds it to the IFaultLogViewModel resolved from the
     * dependency injector.
     */
    using System.Windows.Controls;

    using nST2.viewmodels;

    namespace nST2.views
    {
        public partial class FaultLogView : UserControl
        {
            public FaultLogView()
            {
                InitializeComponent();
                var viewModel = DependencyInjector.Instance.Resolve<IFaultLogViewModel>();
                DataContext = viewModel;
            }
        }
    }
