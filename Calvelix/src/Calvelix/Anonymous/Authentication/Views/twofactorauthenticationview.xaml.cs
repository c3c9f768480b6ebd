/*
 * Code-behind for the two-factor view that puts keyboard focus in the code box.
 */
using System.Windows;

namespace Calvelix.Anonymous.Authentication.Views
{
	public partial class TwoFactorAuthenticationView
	{
		public TwoFactorAuthenticationView()
		{
			InitializeComponent();
			// Focus waits for Loaded, since WPF elements cannot reliably take focus before they
			// are loaded.
			Loaded += TwoFactorAuthenticationView_Loaded;
		}

		private void TwoFactorAuthenticationView_Loaded(object? sender, RoutedEventArgs e)
		{
			CodeBox.Focus();
		}
	}
}
