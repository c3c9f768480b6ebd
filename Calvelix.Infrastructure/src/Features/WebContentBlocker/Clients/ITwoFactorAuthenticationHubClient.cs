using System.Threading.Tasks;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Infrastructure.Features.WebContentBlocker.Clients;

/// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
public interface ITwoFactorAuthenticationHubClient
{
    /// <summary>
    /// No method here returns a Result, so every failure reaches the caller as an exception.
    /// </summary>
    Task TriggerTwoFactorAuthentication(TwoFactorAuthenticationRequestPurpose purpose);
    Task EnableTwoFactorAuthentication(string code);
    Task DisableTwoFactorAuthentication(string code);
}
