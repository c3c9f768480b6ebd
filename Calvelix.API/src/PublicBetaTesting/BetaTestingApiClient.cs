/*
 * Reads and changes the user's beta testing state through a single settings endpoint. It turns
 * every exception, including a non-success status on reads, into a failed Result carrying the
 * exception message. A GET decides whether the user is registered and active, a POST registers
 * with the active flag set, and PATCH requests switch the flag on or off. The endpoint is a
 * relative path, so the HttpClient needs a base address.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using FluentResults;
using Newtonsoft.Json;
using Calvelix.API.Http;
using Calvelix.API.Models.PublicBetaTesting;

namespace Calvelix.API.PublicBetaTesting;

public class BetaTestingApiClient : IBetaTestingApiClient
{
    /// <summary>
    /// A body of exactly "[]" means the server holds no settings for this user.
    /// </summary>
    private const string EmptyArrayResponse = "[]";
    
    private readonly HttpClient _httpClient;
    private readonly string _betaTestingEndpoint;

    public BetaTestingApiClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
        _betaTestingEndpoint = "/v1/settings/config";
    }

    public async Task<Result<BetaTestingInfoResponse>> GetBetaTestingInfo()
    {
        try
        {
            using var response = await _httpClient.GetAsync(_betaTestingEndpoint);
            // Throws on a non-success status, which the catch below turns into a failed Result.
            response.EnsureSuccessStatusCode();

            var responseContentAsText = await response.Content.ReadAsStringAsync();
            // An empty body and an empty JSON array both mean the user never registered, so the
            // result is Ok with both flags false.
            if (string.IsNullOrEmpty(responseContentAsText) || responseContentAsText == EmptyArrayResponse)
            {
                return Result.Ok(BuildBetaTestingInfoResponse(isRegistered: false));
            }

            var settingsResponse
                = JsonConvert.DeserializeObject<BetaTestingSettingsResponse>(responseContentAsText);

            // JSON that deserializes to null, such as the literal null, is treated as
            // unregistered; otherwise the user counts as registered and IsActive comes from the
            // server.
            return settingsResponse is null
                ? Result.Ok(BuildBetaTestingInfoResponse(isRegistered: false))
                : Result.Ok(BuildBetaTestingInfoResponse(isRegistered: true, settingsResponse.IsActive));
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result> OptInBetaTesting()
    {
        return await UpdateBetaTestingSettings(isActive: true);
    }

    public async Task<Result> OptOutBetaTesting()
    {
        return await UpdateBetaTestingSettings(isActive: false);
    }

    public async Task<Result> RegisterToBetaTesting()
    {
        try
        {
            var betaTestingRequest = BuildBetaTestingRequest(isActive: true);
            
            using var response = await _httpClient.PostFromJsonEncodedContentAsync(_betaTestingEndpoint, betaTestingRequest);
            return response.ToResult();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    /// <summary>
    /// Shared by opt-in and opt-out; it patches existing settings, whereas RegisterToBetaTesting
    /// posts new ones.
    /// </summary>
    private async Task<Result> UpdateBetaTestingSettings(bool isActive)
    {
        try
        {
            var betaTestingRequest = BuildBetaTestingRequest(isActive);
        
            using var response = await _httpClient.PatchFromJsonEncodedContentAsync(_betaTestingEndpoint, betaTestingRequest);
            return response.ToResult();
        
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    private static BetaTestingRequest BuildBetaTestingRequest(bool isActive)
    {
        return new BetaTestingRequest { Settings = new BetaTestingSettingsRequest { IsActive = isActive } };
    }

    private static BetaTestingInfoResponse BuildBetaTestingInfoResponse(bool isRegistered, bool isActive = false)
    {
        return new BetaTestingInfoResponse
                   {
                       IsRegistered = isRegistered,
                       IsActive = isActive
                   };
    }
}
