/*
 * Resolves the current user's beta testing status, preferring the stored record and calling the
 * remote API only when no record exists for the user id read from settings storage. An API answer
 * is merged into the stored record by an upsert and then read back, so callers always get the
 * status as mapped from the repository record. RefreshBetaTestingStatus forces the API fetch and
 * upsert without reading. The read path logs exceptions and turns them into failed Results instead
 * of throwing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.API.Models.PublicBetaTesting;
using Calvelix.API.PublicBetaTesting;
using Calvelix.Domain.Settings;
using Calvelix.Features.PublicBetaTesting.Models;
using Calvelix.Features.PublicBetaTesting.Models.Mappers;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Utilities;
using NLog;

namespace Calvelix.Features.PublicBetaTesting.Providers;

public class BetaTestingStatusProvider : IBetaTestingStatusProvider
{
    private readonly IBetaTestingApiClient _betaTestingApiClient;
    private readonly ISettingsStorage _settingsStorage;
    private readonly IBetaTestingUserRepository _betaTestingRepo;

    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public BetaTestingStatusProvider(IBetaTestingApiClient betaTestingApiClient,
        ISettingsStorage settingsStorage,
        IBetaTestingUserRepository betaTestingRepo)
    {
        _betaTestingApiClient = betaTestingApiClient;
        _settingsStorage = settingsStorage;
        _betaTestingRepo = betaTestingRepo;
    }

    public async Task<Result<BetaTestingStatus>> GetBetaTestingStatus()
    {
        // The full Result, with all of its errors, goes back to the caller; only the first error's
        // message is logged.
        var statusResult = await GetBetaTestingStatusCacheOrFetchFromApi();

        if (statusResult.IsFailed)
        {
            _logger.Error(statusResult.Errors.FirstOrDefault()?.Message);
        }

        return statusResult;
    }

    private async Task<Result<BetaTestingStatus>> GetBetaTestingStatusCacheOrFetchFromApi()
    {
        try
        {
            var userId = await GetUserId();

            // A failed user lookup, an absent user or a user without an Id all end up as null
            // here.
            if (userId == null)
            {
                return Result.Fail("Failed to receive beta testing info because failed to get user settings");
            }
            
            // A stored record returns at once with no network call; the only failed Result from
            // the cache read is a missing record, and that is what triggers the API fetch.
            var result = await GetBetaTestingStatusFromCache(userId);

            if (result.IsSuccess)
            {
                return Result.Ok(result.Value);
            }

            // Bind runs the second cache read only if the upsert succeeded, otherwise the persist
            // failure is returned as is. Example: no record, API says registered and not active,
            // upsert stores both flags, and the re-read maps that record to a status.
            return await (await PersistBetaTestingStatusFromApi(userId))
                .Bind(() => GetBetaTestingStatusFromCache(userId));
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to get beta testing status");
            return Result.Fail(e.Message);
        }
    }

    public async Task RefreshBetaTestingStatus()
    {
        // This lookup sits outside any try block, so an exception from settings storage reaches
        // the caller.
        var userId = await GetUserId();
        
        if (userId == null)
        {
            _logger.Error("Failed to receive beta testing info because failed to get user settings");
            return;
        }

        // The persist Result is discarded; callers learn the outcome only by reading the status
        // afterwards.
        await PersistBetaTestingStatusFromApi(userId);
    }

    private async Task<Result> PersistBetaTestingStatusFromApi(string userId)
    {
        try
        {
            var apiResult = await _betaTestingApiClient.GetBetaTestingInfo();
            
            if (apiResult.IsFailed)
            {
                return Result.Fail($"Failed to receive beta testing info. Error: {apiResult.Errors.FirstOrDefault()}");
            }
            
            _logger.Info($"Received beta testing info [isRegistered: {apiResult.Value.IsRegistered}] [isActive: {apiResult.Value.IsActive}]");
            
            var apiStatus = apiResult.Value;
            
            // The with expression copies whatever record the repository supplies and changes only
            // IsRegistered and IsActive, so fields such as IsRejected are kept.
            await _betaTestingRepo.UpsertBetaTestingData(userId, a => a with
            {
                IsRegistered = apiStatus.IsRegistered,
                IsActive = apiStatus.IsActive
            });

            return Result.Ok();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to save beta testing status");
            return Result.Fail(e.Message);
        }
    }

    private async Task<Result<BetaTestingStatus>> GetBetaTestingStatusFromCache(string userId)
    {
        var betaTestingUserData = await _betaTestingRepo.GetBetaTestingData(userId);

        if (betaTestingUserData == null)
        {
            return Result.Fail("Beta testing data not found");
        }

        return Result.Ok(betaTestingUserData.ToBetaTestingStatus());
    }
    
    private async Task<string?> GetUserId()
    {
        // GetValueOrDefault(null) turns a failed user Result into null before the Id is read.
        return (await _settingsStorage.GetUser()).GetValueOrDefault(null)?.Id;
    }
}
