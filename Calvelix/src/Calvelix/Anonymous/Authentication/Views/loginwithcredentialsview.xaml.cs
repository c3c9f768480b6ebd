/*
 * Code-behind for the credentials login view, adding keyboard handling: Escape clears both text
 * boxes and refocuses the username box, while Enter moves focus to the Login control.
 */
using System.Windows;
using System.Windows.Input;

namespace Calvelix.Anonymous.Authentication.Views
{
   public partial class LoginWithCredentialsView
   {
      public LoginWithCredentialsView()
      {
         InitializeComponent();
      }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
		if (!e.Handled && e.Key == Key.Escape)
		{
			e.Handled = true;
			PasswordBox.Text = UsernameBox.Text = string.Empty;
			UsernameBox.Focus();
		}

		if (!e.Handled && e.Key == Key.Enter)
		{
			// Enter is left unhandled, so base processing and later handlers still receive it.
			Login.Focus();
		}

		base.OnPreviewKeyDown(e);
    }
	}
}
