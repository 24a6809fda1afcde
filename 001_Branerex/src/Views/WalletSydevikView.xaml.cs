using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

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
				// A missing or non-string Tag and a failed start both end in the catch below.
				Process.Start((string)((Button)sender).Tag);
			}
			catch
			{
				// Ignore exceptions.
			}
		}
	}
}
