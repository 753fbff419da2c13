/*
 * Code-behind for the About panel: it takes its view model from the shared container, opens
 * clicked hyperlinks outside the application, and lets the user drag the host window by the panel.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using nST2.viewmodels;

namespace nST2.views
{
	/// <summary>
	/// Interaction logic for AboutFormView.xaml
	/// </summary>
	public partial class AboutFormView : UserControl
	{		
		/// <summary>
		/// AboutFormView
		/// </summary>
		public AboutFormView()
		{
			InitializeComponent();
			var viewModel = DependencyInjector.Instance.Resolve<AboutFormViewModel>();
			DataContext = viewModel;
		}

	    /// <summary>
	    /// Link_RequestNavigate
	    /// </summary>
	    /// <param name="sender"></param>
	    /// <param name="e"></param>
		private void Link_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			// Marking the event handled stops the hosting window or frame from also trying to
			// navigate to the address.
			e.Handled = true;
		}

		private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs eventArgs)
		{
			if (eventArgs.ChangedButton == MouseButton.Left)
			{
				// Dragging only works when this control is the direct content of a Window;
				// otherwise Parent is not a Window and the press is ignored.
				var window = Parent as Window;
			    window?.DragMove();
			}
		}
	}	
}
