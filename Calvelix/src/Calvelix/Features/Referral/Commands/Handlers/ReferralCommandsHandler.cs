/*
 * Refreshes the signed-in user's stored referral data from the referral API when a
 * RefreshReferralInfoCommand is sent. It resolves the user ID, then fetches the referral status. A
 * Forbidden status clears the stored data, and any other failure is only logged. On success it
 * builds a default record from the status link and chains the payout-allowed call into the config
 * call; if both succeed, the config payout replaces the zero money amount, otherwise the default
 * record is stored.
 */
using MediatR;
using NLog;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using FluentResults.Extensions;
using Calvelix.API.Extensions;
using Calvelix.API.Models.Referral;
using Calvelix.API.Referral;
using Calvelix.Domain.Authentication;
using Calvelix.Features.Referral.Mappers;
using Calvelix.Features.Referral.Models;
using Calvelix.Persistence.Contracts.Referral;
using Calvelix.Utilities;

namespace Calvelix.Features.Referral.Commands.Handlers;

public class ReferralCommandsHandler : IRequestHandler<RefreshReferralInfoCommand>
{
    private readonly IReferralApiClient _referralApiClient;
    private readonly IReferralDataRepository _referralDataRepository;
    private readonly IUserManager _userManager;
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public ReferralCommandsHandler(IReferralApiClient referralApiClient, IReferralDataRepository referralDataRepository, IUserManager userManager)
    {
        _referralApiClient = referralApiClient;
        _referralDataRepository = referralDataRepository;
        _userManager = userManager;
    }

    public async Task Handle(RefreshReferralInfoCommand request, CancellationToken cancellationToken)
    {
        var userId = await GetUserId();
        if (userId == null)
        {
            _logger.Warn("Cannot refresh referral info because user not found");
            return;
        }

        var referralStatusResponse = await GetReferralStatus();

        // Checked before IsFailed because a Forbidden error is also a failure; swapping the order
        // would log and skip the reset instead of clearing the data.
        if (referralStatusResponse.HasHttpErrorWith(HttpStatusCode.Forbidden))
        {
            await UpdateReferralDataAsForbidden(userId);
            return;
        }

        if (referralStatusResponse.IsFailed)
        {
            _logger.Warn("Cannot refresh referral info because failed to fetch referral status");
            return;
        }

        var info = BuildDefaultReferralInfo(referralStatusResponse.Value.Link);

        // The config is requested only if the payout-allowed call succeeds; a failure in either
        // call falls through to storing the default info.
        await _referralApiClient.GetReferralPayoutAllowed()
            .Bind(async () =>
            {
                return await _referralApiClient.GetReferralConfig();
            })
            .OnSuccessAsync(async config =>
            {
                await UpdateReferralData(
                    userId,
                    info with
                    {
                        PossibleMoneyPayout = config.PossiblePayout.ToDecimal()
                    });
            })
            .OnFailureAsync(async () =>
            {
                await UpdateReferralData(userId, info);
            });
    }

    /// <summary>
    /// Defaults used when no payout config is available, e.g. link from status, 0 money and 3
    /// months.
    /// </summary>
    private static ReferralInfo BuildDefaultReferralInfo(string link)
    {
        return new ReferralInfo
        {
            Link = link,
            PossibleMoneyPayout = decimal.Zero,
            PossibleMonthPayout = 3
        };
    }

    private async Task<Result<ReferralResponse>> GetReferralStatus()
    {
        return await _referralApiClient.GetReferralStatus();
    }

    private async Task UpdateReferralData(string userId, ReferralInfo info)
    {
        // Only these three fields are replaced on the existing record; other stored fields are
        // kept.
        await _referralDataRepository.UpsertReferralData(userId, a => a with
        {
            Link = info.Link,
            PossibleMoneyPayout = info.PossibleMoneyPayout,
            PossibleMonthPayout = info.PossibleMonthPayout
        });
    }

    /// <summary>
    /// Unlike the defaults, a forbidden user gets no link and a month payout of 0 rather than 3.
    /// </summary>
    private async Task UpdateReferralDataAsForbidden(string userId)
    {
        await _referralDataRepository.UpsertReferralData(userId, a => a with
        {
            Link = null,
            PossibleMoneyPayout = decimal.Zero,
            PossibleMonthPayout = 0
        });
    }

    private async Task<string?> GetUserId()
    {
        return await _userManager.GetUserId();
    }
}
