/*
 * Changes the user's part in beta testing through join, leave and reject actions. Join, leave and
 * register each call the API client first and, only when that succeeds, mirror the change into the
 * stored record through an upsert keyed by the user id from settings. Join refreshes and reads
 * status through the status provider to choose between doing nothing, opting in and registering.
 * Reject touches only the stored record.
 */
using System;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Calvelix.API.PublicBetaTesting;
using Calvelix.Domain.Settings;
using Calvelix.Features.PublicBetaTesting.Models;
using Calvelix.Features.PublicBetaTesting.Providers;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Utilities;

namespace Calvelix.Features.PublicBetaTesting.Services;

public class BetaTestingManagementService : IBetaTestingManagementService
{
    private readonly IBetaTestingApiClient _betaTestingApiClient;
    private readonly ISettingsStorage _settingsStorage;
    private readonly IBetaTestingStatusProvider _betaTestingStatusProvider;
    private readonly IBetaTestingUserRepository _betaTestingRepo;

    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public BetaTestingManagementService(IBetaTestingApiClient betaTestingApiClient, 
        ISettingsStorage settingsStorage,
        IBetaTestingStatusProvider betaTestingStatusProvider,
        IBetaTestingUserRepository betaTestingRepo)
    {
        _betaTestingApiClient = betaTestingApiClient;
        _settingsStorage = settingsStorage;
        _betaTestingStatusProvider = betaTestingStatusProvider;
        _betaTestingRepo = betaTestingRepo;
    }

    public async Task<Result> JoinBetaTesting()
    {
        // Refreshing first makes the decision use the server's current flags; if the refresh
        // fails, the read can still answer from an existing record or fetch again.
        await _betaTestingStatusProvider.RefreshBetaTestingStatus();

        var statusResult = await _betaTestingStatusProvider.GetBetaTestingStatus();

        if (statusResult.IsFailed)
        {
            // ToResult keeps the errors but drops the value, giving a plain Result.
            return statusResult.ToResult();
        }
        
        var status = statusResult.Value;

        if (status == BetaTestingStatus.Active)
        {
            return Result.Ok();
        }

        if (status == BetaTestingStatus.Inactive)
        {
            // IsActive is stored only after the opt-in call succeeds; a failed call leaves the
            // record unchanged.
            return await (await _betaTestingApiClient.OptInBetaTesting())
                .Bind(() => UpdateBetaTestingStatus(a => a with
                {
                    IsActive = true
                }));
        }

        // Any status other than Active or Inactive leads to full registration, which stores both
        // IsRegistered and IsActive as true.
        return await RegisterToBetaTesting();
    }

    public async Task<Result> LeaveBetaTesting()
    {
        // Leaving calls opt-out without checking the current status first.
        return await (await _betaTestingApiClient.OptOutBetaTesting())
            .Bind(() => UpdateBetaTestingStatus(a => a with
            {
                IsActive = false
            }));
    }

    public async Task<Result> RejectBetaTesting()
    {
        _logger.Info("Saving beta testing program status as rejected");
        
        // No API call is made; only the local IsRejected flag changes.
        return await UpdateBetaTestingStatus(a => a with
        {
            IsRejected = true
        });
    }

    private async Task<Result> RegisterToBetaTesting()
    {
        return await (await _betaTestingApiClient.RegisterToBetaTesting())
            .Bind(() => UpdateBetaTestingStatus(a => a with
            {
                IsRegistered = true,
                IsActive = true
            }));
    }

    /// <summary>
    /// If the API call succeeded but this write fails, server and stored record differ until a
    /// later refresh overwrites IsRegistered and IsActive.
    /// </summary>
    private async Task<Result> UpdateBetaTestingStatus(Func<BetaTestingUserData, BetaTestingUserData> update)
    {
        try
        {
            var userId = await GetUserId();

            if (userId == null)
            {
                return Result.Fail("Failed to update beta testing status because failed to get user settings");
            }
            
            await _betaTestingRepo.UpsertBetaTestingData(userId, update);

            return Result.Ok();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to update beta testing status");
            return Result.Fail(e.Message); 
        }
    }
    
    private async Task<string?> GetUserId()
    {
        return (await _settingsStorage.GetUser()).GetValueOrDefault(null)?.Id;
    }
}
