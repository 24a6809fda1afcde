using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Branerex.ViewModels;

namespace Branerex.Views
{
	public partial class WalletSydevikView
	{
		public WalletSydevikView()
		{
			InitializeComponent();
		}

		private void HandleButtonClick(object sender, RoutedEventArgs e)
		{
			try
			{
				// A missing or non-string Tag and a failed start both end in the catch below. The
				// wallets' view model renews the token in the address.
				Process.Start((ViewModelLocator.LocateForView(this) as AccountWalletsViewModel).EnrichUrl((string)((Button)sender).Tag));
			}
			catch
			{
				// Ignore exceptions.
			}
		}
	}
}
