/*
 * Backs a sign-up and payment screen whose embedded web page reports purchase results back into
 * the app. The nested ScriptManager is handed to the browser as its scripting object, so page
 * script can call setHash or setPurchaseFailed. Those calls go to OnPaymentSuccessful and
 * OnPaymentFailed, which pass the work to the SignUpViewModel found in DataContext. When
 * DataContext is not that view model, each handler instead resets the header to the default
 * payment title.
 */
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Calvelix.Anonymous.Authentication.ViewModels;
using Calvelix.Application.Resources;
using NLog;

namespace Calvelix.Anonymous.Authentication.Views;

public partial class SignUpView : UserControl
{
    private static readonly ILogger Log = LogManager.GetLogger("CreateAccountView");

    public SignUpView()
	{
		InitializeComponent();
		// This runs after InitializeComponent because WebBrowser only exists once the XAML has
		// loaded.
		WebBrowser.ObjectForScripting = new ScriptManager(this);
	}

	private void HeaderView_Loaded(object sender, System.Windows.RoutedEventArgs e)
	{
		if (!(DataContext is SignUpViewModel signUpViewModel))
		{
			HeaderView.Text = Texts.PaymentScreen_ScreenHeaderText;
		}
		else
		{
			// A logged-in user is extending an existing account, so the header shows the
			// extend-account title instead.
			HeaderView.Text = (signUpViewModel.UserIsLoggedIn ? Texts.PaymentScreen_ExtendAccount_ScreenHeaderText : Texts.PaymentScreen_ScreenHeaderText);
		}
	}

	private void WebBrowser_ExceptionOccured(object sender, Calvelix.Controls.Misc.WebBrowserExceptionEventArgs e)
	{
		Log.Warn(e.Exception, e.Message);
	}
	public void OnPaymentSuccessful(string hash)
	{
		if (!(DataContext is SignUpViewModel signUpViewModel))
		{
			HeaderView.Text = Texts.PaymentScreen_ScreenHeaderText;
		}
		else
		{
			signUpViewModel.TryLoginWithHash(hash);
		}
	}

	public async void OnPaymentFailed()
	{
		if (!(DataContext is SignUpViewModel signUpViewModel))
		{
			HeaderView.Text = Texts.PaymentScreen_ScreenHeaderText;
		}
		else
		{
			await signUpViewModel.ShowSignUpFailureDialog();
		}
	}

    /// <summary>
    /// Page script can reach this object's public methods only if it is COM-visible.
    /// </summary>
    [ComVisible(true)]
    public class ScriptManager
	{
		private SignUpView signUpView;

		public ScriptManager(SignUpView signUpView)
		{
			this.signUpView = signUpView;
		}

		public void setHash(string hash)
		{
			signUpView.OnPaymentSuccessful(hash);
		}

		public void setPurchaseFailed()
		{
			signUpView.OnPaymentFailed();
		}
	}
}
