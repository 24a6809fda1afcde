using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Branerex.ViewModels;

namespace Branerex.Views
{
	public partial class WelcomeView
	{
		public WelcomeView()
		{
			InitializeComponent();
			// Set here, so the lookup on each click finds this view model and not one a parent
			// view gives as its DataContext.
			DataContext = ViewModelLocator.LocateForView(this);
		}

		/// <summary>
		/// The view model is looked up on each click. If it is not a WelcomeViewModel, the click
		/// does nothing.
		/// </summary>
		private void HandleStartClicked(object sender, RoutedEventArgs e)
		{
			(ViewModelLocator.LocateForView(this) as WelcomeViewModel)?.Complete();
		}

		private void HandleTabChanged(object sender, RoutedEventArgs e)
		{
			Panels.HandleTabChange(sender, e);
		}
	}
}
