/*
 * Declares the three referral calls; each returns a FluentResults Result, and the payout check
 * returns one without a value.
 */
using FluentResults;
using Calvelix.API.Models.Referral;

namespace Calvelix.API.Referral;

public interface IReferralApiClient
{
    public Task<Result<ReferralResponse>> GetReferralStatus();
    public Task<Result<ReferralConfigResponse>> GetReferralConfig();
    public Task<Result> GetReferralPayoutAllowed();
}
