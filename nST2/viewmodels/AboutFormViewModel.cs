using System;
using System.Windows;
using ConfigurationSettings;

namespace nST2.viewmodels
{
    /// <summary>
    /// The about box: the application's name, version, description, copyright and web link from
    /// the about-box settings, and the borderless window that shows it. The window closes when it
    /// loses focus.
    /// </summary>
    public class AboutFormViewModel
    {
        private bool _isWindowClosing;

        public AboutFormViewModel()
        {
            var info = DependencyInjector.Instance.Resolve<IAboutBoxConfigModel>().AppVersionInfo;
            ApplicationName = info.app_name_label;
            Version = info.app_version_label;
            Description = info.app_description_label;
            Copyright = info.copyright_label;
            HyperlinkText = info.hyperlink_label;

            CreateWindowHandler();
        }

        public string ApplicationName { get; }

        public string Version { get; }

        public string Description { get; }

        public string Copyright { get; }

        public string HyperlinkText { get; }

        public Window Window { get; set; }

        public void CreateWindowHandler()
        {
            Window = new Window();
            Window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Window.SizeToContent = SizeToContent.WidthAndHeight;
            Window.ResizeMode = ResizeMode.NoResize;
            Window.WindowStyle = WindowStyle.None;
            Window.ShowInTaskbar = false;
            Window.Title = ApplicationName;
            Window.Deactivated += OnWindowDeactivated;
            Window.Closing += (sender, e) => _isWindowClosing = true;
        }

        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            // Close is not called again while the window is already closing.
            if (!_isWindowClosing)
            {
                Window.Close();
            }
        }
    }
}
