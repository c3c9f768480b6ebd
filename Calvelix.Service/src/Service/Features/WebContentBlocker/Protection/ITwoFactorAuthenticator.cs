/*
 * Requests, enables or disables two-factor authentication. Each call returns a FluentResults
 * Result, and enable and disable take the code as a string.
 */
using FluentResults;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Protection;

public interface ITwoFactorAuthenticator
{
    Task<Result> TriggerTwoFactorAuthentication(TwoFactorAuthenticationRequestPurpose purpose);

    Task<Result> EnableTwoFactorAuthentication(string code);
    Task<Result> DisableTwoFactorAuthentication(string code);
}
