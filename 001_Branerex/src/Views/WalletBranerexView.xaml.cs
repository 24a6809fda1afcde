/*
 * Code-behind for a wallet view that sets its located view model as DataContext. On a payout
 * button click it opens the address held in the button's Tag after the view model rewrites it.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Branerex.ViewModels;

namespace Branerex.Views
{
	public partial class WalletBranerexView
	{
		private readonly WalletBranerexViewModel _viewModel;

		public WalletBranerexView()
		{
			InitializeComponent();
			_viewModel = ViewModelLocator.LocateForView(this) as WalletBranerexViewModel;
			DataContext = _viewModel;
		}

		private void HandlePayoutClick(object sender, RoutedEventArgs e)
		{
			try
			{
				var url = (sender as Button)?.Tag as string;
				var newUrl = _viewModel.EnrichUrl(url);
				// A null result opens nothing, and anything thrown while reading, enriching or
				// starting the address is swallowed below.
				if (newUrl != null) Process.Start(newUrl);
			}
			catch
			{
				// Ignore exceptions.
			}
		}
	}
}
