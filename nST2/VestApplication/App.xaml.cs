using System.Windows;
using Access;
using Caliburn.Micro;
using InterfaceAdapters.UserAccess;
using nST2;
using nST2.viewmodels;
using nST2.views;

namespace VestApplication
{
    /// <summary>
    /// The start: DependencyInjector builds the container, the access levels are initialised, and
    /// the shell (MainViewModel, one instance) is shown in a window holding MainView and activated,
    /// which also activates the sidebar it conducts.
    /// </summary>
    public partial class App : Application
    {
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Feature lookups by user name fail until the levels are set; the shell and the
            // screens read the current level when they are built.
            DependencyInjector.Instance.Resolve<IAccessControl>().Init(AccessLevels.GetAccessLevels());

            var shell = DependencyInjector.Instance.Resolve<MainViewModel>();
            MainWindow = new Window { Title = shell.DisplayName, Content = new MainView { DataContext = shell } };
            MainWindow.Show();

            await ScreenExtensions.TryActivateAsync(shell);
        }
    }
}
