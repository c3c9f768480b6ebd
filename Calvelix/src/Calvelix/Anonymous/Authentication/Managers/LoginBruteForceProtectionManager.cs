using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Anonymous.Authentication.Services;
using Calvelix.Domain.Authentication.Events;

namespace Calvelix.Anonymous.Authentication.Managers;

/// <summary>
/// A successful login lifts the login protection and clears its count of failed attempts.
/// </summary>
public class LoginBruteForceProtectionManager : IHandle<UserLoggedIn>
{
    private readonly ILoginBruteForceProtectionService _bruteForceProtectionService;

    public LoginBruteForceProtectionManager(ILoginBruteForceProtectionService bruteForceProtectionService)
    {
        _bruteForceProtectionService = bruteForceProtectionService;
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        _bruteForceProtectionService.DeactivateBruteForceProtection();
        return Task.CompletedTask;
    }
}
