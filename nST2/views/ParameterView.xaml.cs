    /*
     * Parameter view bound to an IParameterViewModel from the dependency injector, with a search
     * box key handler that clears the box when Escape is pressed.
     */
    using System.Windows.Controls;
    using System.Windows.Input;
    using nST2.viewmodels;

    namespace nST2.views
    {
        public partial class ParameterView : UserControl
        {
            public ParameterView()
            {
                InitializeComponent();
                var viewModel = DependencyInjector.Instance.Resolve<IParameterViewModel>();
                DataContext = viewModel;
            }

            private void SearchBox_KeyDown(object sender, KeyEventArgs e)
            {
                TextBox textbox = sender as TextBox;
                if (textbox != null)
                {
                    if (e.Key == Key.Escape)
                    {
                        // Only the text is cleared; the event is not marked handled, so Escape
                        // still reaches later handlers.
                        textbox.Text = "";
                    }
                }
            }
        }
    }
