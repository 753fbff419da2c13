/*
 * Code-behind for the login dialog. The login button and the Return key in the password box both
 * run Login, which passes the typed password to the view model, and Cancel closes the dialog.
 * Closing clears the user list selection, has the view model close the window that hosts this
 * control, and then empties the password box.
 */
using nST2.viewmodels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace nST2.views
{
    /// <summary>
    /// Interaction logic for UserAccessDialogView.xaml
    /// </summary>
    public partial class UserAccessDialogView : UserControl, IUserAccessDialogView
    {
        public UserAccessDialogView()
        {
            InitializeComponent();
            IUserAccessDialogViewModel viewModel = DependencyInjector.Instance.Resolve<IUserAccessDialogViewModel>();
            DataContext = viewModel;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Login();
        }

        private void Login()
        {
            // Login needs the concrete UserAccessDialogViewModel and not only its interface,
            // because the as-cast yields null for any other DataContext.
            bool loginSuccessful = (DataContext as UserAccessDialogViewModel).Login(password.Password);
            if (!loginSuccessful)
            {
                // The dialog is closed from this view only when Login returns false.
                CloseUserAccessDialog();
            }
        }

        private void Password_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Login();
            }
        }

        private void Cancel(object sender, RoutedEventArgs e)
        {
            CloseUserAccessDialog();
        }

        private void CloseUserAccessDialog()
        {
            usersList.UnselectAll();
            UserAccessDialogViewModel viewModel = DataContext as UserAccessDialogViewModel;
            Window window = Window.GetWindow(this);
            viewModel.CloseDialog(window);
            password.Clear();
        }
    }
}
