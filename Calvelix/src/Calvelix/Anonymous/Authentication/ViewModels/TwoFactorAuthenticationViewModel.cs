using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;

namespace Calvelix.Anonymous.Authentication.ViewModels;

/// <summary>
/// Asks for the two-step verification code after a login that needs it, and has the login's
/// tokens verified with it; once verified, the service holds the tokens and the user's details
/// complete the login (UserLoggedIn). A wrong or missing code is shown as the code's error.
/// </summary>
public class TwoFactorAuthenticationViewModel : ValidationScreen
{
    public delegate TwoFactorAuthenticationViewModel Factory(Tokens tokens);

    private readonly Tokens _tokens;
    private readonly IUserManager _userManager;
    private readonly IAppNavigator _appNavigator;
    private string _codeBox = string.Empty;
    private bool _isBusy;

    public TwoFactorAuthenticationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IUserManager userManager, IAppNavigator appNavigator, Tokens tokens)
        : base(eventAggregator, analyticsController)
    {
        _userManager = userManager;
        _appNavigator = appNavigator;
        _tokens = tokens;
    }

    public string CodeBox
    {
        get => _codeBox;
        set
        {
            Set(ref _codeBox, value);
            RemoveError(nameof(CodeBox));
        }
    }

    public bool IsBusy
    {
        get => _isBusy;
        private set => Set(ref _isBusy, value);
    }

    public async Task Verify()
    {
        ClearErrors();
        var code = CodeBox?.Trim();
        if (string.IsNullOrEmpty(code))
        {
            AddError(nameof(CodeBox), Texts.DynamicOnboarding_VerifyEmail_Error_PleaseEnterCode);
            return;
        }

        IsBusy = true;
        try
        {
            var isVerified = await _userManager.VerifyTwoFactorAuthentication(_tokens, code);
            AnalyticsController.TriggerEvent("Login", isVerified ? "TwoFactorSuccess" : "TwoFactorFail").Forget();
            if (!isVerified)
            {
                AddError(nameof(CodeBox), Texts.DynamicOnboarding_VerifyEmail_Error_IncorrectCode);
                return;
            }

            await _userManager.GetUserDetails();
        }
        finally
        {
            IsBusy = false;
        }
    }

    public Task GoBack() => _appNavigator.GoToPreviousScreen();
}
