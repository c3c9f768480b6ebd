/*
 * Drives two-factor authentication for the web content blocker's device protection through the
 * remote API, keyed by the device config id read from the repository. Triggering requests a code,
 * with a DTO that depends on the purpose. Enabling or disabling sends the user's code together
 * with the target protection flag. After a successful update, the protection state the server
 * returns is stored locally. Failed updates are logged and come back as failed Results.
 */
using FluentResults;
using Calvelix.API.Clients;
using Calvelix.API.Models.WebContentBlocker;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using Calvelix.Utilities;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Protection;

public interface ITwoFactorAuthenticator
{
    public Task<Result> TriggerTwoFactorAuthentication(TwoFactorAuthenticationRequestPurpose purpose);
    public Task<Result> EnableTwoFactorAuthentication(string code);
    public Task<Result> DisableTwoFactorAuthentication(string code);
}

public class TwoFactorAuthenticator(
    IWebContentBlockerApiClient webContentBlockerApiClient,
    IWebContentBlockerRepository webContentBlockerRepository) : ITwoFactorAuthenticator
{
    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IWebContentBlockerApiClient _webContentBlockerApiClient = webContentBlockerApiClient;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository = webContentBlockerRepository;

    public async Task<Result> TriggerTwoFactorAuthentication(TwoFactorAuthenticationRequestPurpose purpose)
    {
        // Every path loads config data first because each API call needs DeviceConfigId. If no
        // config data exists, no request is sent.
        var configData = await _webContentBlockerRepository.GetWebContentBlockerConfigData();
        if (configData == null) return Result.Fail("Can't get device config data for two factor authentication");
        // The Saving purpose sends an empty trigger DTO instead of a protection flag.
        if (purpose == TwoFactorAuthenticationRequestPurpose.Saving)
        {
            var triggerDto = new TwoFactorAuthenticationTriggerDto();

            return await _webContentBlockerApiClient
                .TriggerTwoFactorAuthentication(triggerDto, configData.DeviceConfigId)
                .AsResultAsync();
        }

        // Only non-Saving purposes reach this point. Locking sends IsProtected true, and every
        // other value sends false, each with an empty code.
        var isProtected = purpose == TwoFactorAuthenticationRequestPurpose.Locking;
        var dto = BuildTwoFactorAuthenticationDto(isProtected);

        return await _webContentBlockerApiClient
            .TriggerTwoFactorAuthentication(dto, configData.DeviceConfigId)
            .AsResultAsync();
    }

    public async Task<Result> EnableTwoFactorAuthentication(string code)
    {
        return await ToggleTwoFactorProtection(true, code);
    }

    public async Task<Result> DisableTwoFactorAuthentication(string code)
    {
        return await ToggleTwoFactorProtection(false, code);
    }

    /// <summary>
    /// Enable and Disable differ only in the flag passed here.
    /// </summary>
    private async Task<Result> ToggleTwoFactorProtection(bool isProtected, string code)
    {
        var configData = await _webContentBlockerRepository.GetWebContentBlockerConfigData();
        if (configData == null) return Result.Fail("Can't get device config data for protection toggling");
        var dto = BuildTwoFactorAuthenticationDto(isProtected, code);

        // On failure the errors are logged. On success the IsProtected value from the returned
        // DeviceConfigResponseDto is saved, so the stored state follows the server's answer rather
        // than isProtected.
        return await _webContentBlockerApiClient
            .UpdateTwoFactorAuthentication(dto, configData.DeviceConfigId)
            .OnFailureAsync(a => LogError(a, $"Error on changing 2fa to {isProtected}"))
            .OnSuccessAsync(SaveProtectionStateLocally)
            .AsResultAsync();
    }

    /// <summary>
    /// The code defaults to an empty string, which is what trigger requests send.
    /// </summary>
    private static UpdateTwoFactorAuthenticationDto BuildTwoFactorAuthenticationDto(bool isProtected,
        string code = "")
    {
        return new UpdateTwoFactorAuthenticationDto
        {
            IsProtected = isProtected,
            TwoFactorAuthenticationCode = code
        };
    }

    private async Task SaveProtectionStateLocally(DeviceConfigResponseDto dto)
    {
        await _webContentBlockerRepository.SaveWebContentBlockerProtectionState(dto.IsProtected);
    }

    /// <summary>
    /// Returns a completed Task so it fits the async failure callback. For example, errors "A" and
    /// "B" are logged as "description. Errors: A, B".
    /// </summary>
    private static Task LogError(List<IError> errors, string description)
    {
        _logger.Error($"{description}. Errors: {string.Join(", ", errors.Select(p => p.Message))}");
        return Task.CompletedTask;
    }
}
