using Calvelix.Common.DeepLinks.Requirements;
using Calvelix.Domain.Authentication;

namespace TelleRen.Common.DeepLinks.Requirements;

/// <summary>
/// Deep-link requirement that passes only while a user is logged in. There is no fallback screen:
/// a logged-out app already shows the login, so the link is dropped.
/// </summary>
public class UserLoggedInRequirement : IDeepLinkRequirement
{
    private readonly IUserManager _userManager;

    public UserLoggedInRequirement(IUserManager userManager)
    {
        _userManager = userManager;
    }

    public Task<bool> IsSatisfied()
        => Task.FromResult(_userManager.IsUserLoggedIn());

    public Task FallbackAction()
        => Task.CompletedTask;
}
