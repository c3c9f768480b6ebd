/*
 * Calls three referral GET endpoints through an injected HttpClient and turns each reply into a
 * FluentResults Result. The paths are relative, so the client's base address decides the host.
 * Each method catches any exception and returns it as a failed Result that keeps only the message,
 * so callers get a Result instead of a throw.
 */
using FluentResults;
using Calvelix.API.Http;
using Calvelix.API.Models.Referral;

namespace Calvelix.API.Referral;

public class ReferralApiClient : IReferralApiClient
{
    private const string ReferralStatusEndpointGet = "/v1/referral/referrer/me";
    private const string ReferralConfigEndpointGet = "/v1/referral/referrer/config";
    private const string ReferralPayoutAllowedEndpointGet = "/v1/referral/referrer/payout/program-allowed";

    private readonly HttpClient _httpClient;

    /// <summary>
    /// The HttpClient is stored, not created, so the caller owns its lifetime and base address.
    /// </summary>
    public ReferralApiClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<Result> GetReferralPayoutAllowed()
    {
        try
        {
            var response = await _httpClient.GetAsync(ReferralPayoutAllowedEndpointGet);
            // No body is read here; the outcome is whatever ToResult derives from the response.
            return response.ToResult();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result<ReferralConfigResponse>> GetReferralConfig()
    {
        try
        {
            var response = await _httpClient.GetAsync(ReferralConfigEndpointGet);
            return await response.ToResult<ReferralConfigResponse>();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result<ReferralResponse>> GetReferralStatus()
    {
        try
        {
            var response = await _httpClient.GetAsync(ReferralStatusEndpointGet);
            return await response.ToResult<ReferralResponse>();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }
}
