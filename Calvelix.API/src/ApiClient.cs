/*
 * Wraps the server's location, experiment, feedback and antivirus-settings endpoints behind typed
 * async methods over one shared HttpClient. Most GET calls add the user's country ISO code from
 * the user data provider to the query. They throw HttpRequestException through
 * EnsureContentReturned when the body is null, while the antivirus reminder calls turn a null body
 * into an empty Option instead. Connection ratings and feedback answers send a second JSON block
 * of client id and custom dimensions alongside the body. The feedback status calls and feature
 * feedback treat HTTP 409 Conflict as a normal return.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.API.Models.Experiments;
using Calvelix.API.Providers;
using Calvelix.Utilities.Functional;

namespace Calvelix.API;

public class ApiClient : ApiClientBase, ILocationsClient, IFeedbackClient, IExperimentClient, IAntivirusClient, IFeatureFeedbackClient
{
    /// <summary>
    /// Sent as the version field of the feedback PATCH bodies and of feature feedback.
    /// </summary>
    private readonly string _appVersion;
    /// <summary>
    /// The same instance that the base class exposes as HttpClient; the methods here send through
    /// this field.
    /// </summary>
    private readonly HttpClient _client;
    private readonly IDimensionsProvider _dimensionsProvider;
    private readonly IDeviceDataProvider _deviceDataProvider;
    private readonly IUserDataProvider _userDataProvider;
    public ApiClient(string appVersion, HttpClient commonHttpClient, IDimensionsProvider dimensionsProvider,
        IDeviceDataProvider deviceDataProvider, IUserDataProvider userDataProvider) : base(commonHttpClient)
    {
        _appVersion = appVersion;
        _dimensionsProvider = dimensionsProvider;
        _client = commonHttpClient;
        _deviceDataProvider = deviceDataProvider;
        _userDataProvider = userDataProvider;
    }

    /// <summary>
    /// A null or empty userId drops the userId pair but keeps the following "&amp;", so device
    /// "abc" and country "DE" give "?&amp;identifier=abc&amp;locale=DE". Device id and country code
    /// are fetched again on every call, and a null body throws HttpRequestException.
    /// </summary>
    public async Task<List<ExperimentVariant>> GetExperiments(string userId, CancellationToken cancellationToken = default)
    {
        var userIdQuery = !string.IsNullOrEmpty(userId) ? $"userId={userId}" : string.Empty;
        var deviceId = await _deviceDataProvider.GetDeviceId();
        var whiteLabelMode = await _userDataProvider.GetUsersCountryIsoCode();
        var response = await _client.GetAsync<List<ExperimentVariant>>(
            $"/v2/experiment/experiments?{userIdQuery}&identifier={deviceId}&locale={whiteLabelMode}",
            cancellationToken);

        EnsureContentReturned(response);

        return response;
    }

    /// <summary>
    /// Appended after the countryCode pair, so isRestricted true with country "DE" yields
    /// "...?countryCode=DE&amp;unrestricted=1", and false leaves the query unchanged.
    /// </summary>
    private static string GetUnrestrictedFilter(bool isRestricted) =>
        isRestricted ? "&unrestricted=1" : string.Empty;

    public async Task<List<Location>> GetGeneralLocations(bool isRestricted, CancellationToken cancellationToken = default)
    {
        var whiteLabelMode = await _userDataProvider.GetUsersCountryIsoCode();
        var response = await _client.GetAsync<List<Location>>(
            $"/v5/server/clusters/generic?countryCode={whiteLabelMode}{GetUnrestrictedFilter(isRestricted)}",
            cancellationToken);

        EnsureContentReturned(response);

        return response;
    }

    /// <summary>
    /// Same request shape as GetGeneralLocations; only the "static" path segment differs.
    /// </summary>
    public async Task<List<Location>> GetStaticLocations(bool isRestricted, CancellationToken cancellationToken = default)
    {
        var whiteLabelMode = await _userDataProvider.GetUsersCountryIsoCode();
        var response = await _client.GetAsync<List<Location>>(
            $"/v5/server/clusters/static?countryCode={whiteLabelMode}{GetUnrestrictedFilter(isRestricted)}",
            cancellationToken);

        EnsureContentReturned(response);

        return response;
    }

    public async Task<List<Location>> GetObfuscatedLocations(bool isRestricted, CancellationToken cancellationToken = default)
    {
        var whiteLabelMode = await _userDataProvider.GetUsersCountryIsoCode();
        var response = await _client.GetAsync<List<Location>>(
            $"/v5/server/clusters/obfuscated?countryCode={whiteLabelMode}{GetUnrestrictedFilter(isRestricted)}",
            cancellationToken);

        EnsureContentReturned(response);

        return response;
    }

    public async Task<OptimalLocationBundle> GetOptimalLocations(
        bool isRestricted,
        bool areAllPortsBlocked,
        bool shouldFetchNotEncryptedLocations = false,
        CancellationToken cancellationToken = default)
    {
        var restrictionParameter = isRestricted ? "/unrestricted" : string.Empty;
        var obfuscatedParameter = areAllPortsBlocked ? "&type=obfuscated" : string.Empty;
        var whiteLabelMode = await _userDataProvider.GetUsersCountryIsoCode();
        var response = await _client.GetAsync<OptimalLocationBundle>($"/{(shouldFetchNotEncryptedLocations ? "v5" : "v4")}/server/suggest{restrictionParameter}/bundle?countryCode={whiteLabelMode}{obfuscatedParameter}", cancellationToken);

        EnsureContentReturned(response);

        return response;
    }

    /// <summary>
    /// The language is put into the query as given, and the source is always "windows"; a null body
    /// throws.
    /// </summary>
    public async Task<List<Feedback>> GetFeedbacks(string language, CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<List<Feedback>>(
            $"/v1/proposal/feedback?source=windows&language={language}",
            cancellationToken);

        EnsureContentReturned(response);

        return response;
    }

    /// <summary>
    /// With useCachedDimensions true the dimensions come synchronously from GetDisconnectState;
    /// otherwise GetCustomDimensions is awaited before the request is sent. Unlike the feedback
    /// calls, a 409 here throws like any other failure.
    /// </summary>
    public async Task PostConnectionRating(
        string clientId,
        ConnectionRatingReport connectionSatisfaction,
        bool useCachedDimensions = false,
        CancellationToken cancellationToken = default)
    {
        // The rating object is the JSON body, and the serialized client id and dimensions are
        // passed after the "SS-LJ" argument.
        using var response = await _client.PostFromJsonEncodedContentAsync(
            "/v1/proposal/connection",
            connectionSatisfaction,
            "SS-LJ",
            JsonConvert.SerializeObject(new
            {
                clientId,
                dimensions = useCachedDimensions
                    ? _dimensionsProvider.GetDisconnectState()
                    : await _dimensionsProvider.GetCustomDimensions()
            }),
            cancellationToken);

        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Email, a fixed subject text and the comment go as three separate string parts; any
    /// non-success status throws.
    /// </summary>
    public async Task PostTicket(string email, string comment, CancellationToken cancellationToken = default)
    {
        using var response = await _client.PostZendeskTicket(
            "/v1/email/contact",
            new StringContent(email),
            new StringContent("windows app contact form"),
            new StringContent(comment),
            cancellationToken);

        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Marks the feedback "done" with the answer and satisfaction; dimensions are always fetched
    /// fresh here, with no cached option.
    /// </summary>
    public async Task SendFeedback(
        Guid feedbackId,
        string language,
        int satisfaction,
        string answer,
        string clientId,
        bool allowContact,
        CancellationToken cancellationToken = default)
    {
        using var response = await _client.PatchAsync(
            $"/v1/proposal/feedback/{feedbackId}",
            new
            {
                language,
                satisfaction,
                answer,
                version = _appVersion,
                status = "done",
                source = "windows",
                allowContact
            },
            cancellationToken,
            "SS-LJ",
            JsonConvert.SerializeObject(new
            {
                clientId,
                dimensions = await _dimensionsProvider.GetCustomDimensions(),
            }));

        // A 409 Conflict returns quietly; every other non-success status throws
        // HttpRequestException at the next check.
        if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
        {
            return;
        }

        response.EnsureSuccessStatusCode();
    }


    /// <summary>
    /// Same PATCH as SendFeedback but with status "reject", no answer field and a satisfaction that
    /// may be null.
    /// </summary>
    public async Task RejectFeedback(
        Guid feedbackId,
        string language,
        int? satisfaction,
        string clientId,
        bool allowContact,
        CancellationToken cancellationToken = default)
    {
        using var response = await _client.PatchAsync(
            $"/v1/proposal/feedback/{feedbackId}",
            new
            {
                language,
                satisfaction,
                version = _appVersion,
                status = "reject",
                source = "windows",
                allowContact
            },
            cancellationToken,
            "SS-LJ",
            JsonConvert.SerializeObject(new
            {
                clientId,
                dimensions = await _dimensionsProvider.GetCustomDimensions()
            }));

        if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
        {
            return;
        }

        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Posts an empty JSON object with no dimensions block; 409 returns quietly, as in the other
    /// feedback calls.
    /// </summary>
    public async Task PostponeFeedback(Guid feedbackId, CancellationToken cancellationToken = default)
    {
        using var response = await _client.PostFromJsonEncodedContentAsync(
            $"/v1/proposal/feedback/{feedbackId}/postpone",
            new { },
            cancellationToken);

        if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
        {
            return;
        }

        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// The feedback option and message are sent as null for a positive rating.
    /// </summary>
    public Task SendPositiveFeatureFeedback(string feature)
    {
        return SendFeatureFeedback(feature, true, null, null);
    }

    public Task SendNegativeFeatureFeedback(string feature, string feedbackOption, string feedbackMessage)
    {
        return SendFeatureFeedback(feature, false, feedbackOption, feedbackMessage);
    }

    /// <summary>
    /// Sent with CancellationToken.None, so callers cannot cancel it; the body carries the app
    /// version and the fixed source "windows".
    /// </summary>
    private async Task SendFeatureFeedback(string feature, bool like, string feedbackOption, string feedbackMessage)
    {
        using var response = await _client.PostFromJsonEncodedContentAsync("/v1/proposal/feature/feedback",
            new
            {
                feature,
                like,
                feedbackOption,
                feedbackMessage,
                version = _appVersion,
                source = "windows"
            }, CancellationToken.None);

        if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
        {
            return;
        }

        response.EnsureSuccessStatusCode();
    }

    public async Task PostLatestScanInformation(string userId, string deviceId, bool hasAnyThreats, DateTime scanDate,
        CancellationToken cancellationToken = default)
    {
        var latestScanInformation = new LatestScanInformation
        {
            UserId = userId,
            DeviceId = deviceId,
            LastScanDate = scanDate
        };

        // ThreatFoundDate is set only when threats were found, so a clean scan reports just the
        // last scan date and leaves ThreatFoundDate at its default.
        if (hasAnyThreats)
        {
            latestScanInformation.ThreatFoundDate = scanDate;
        }

        using var response = await _client.PostFromJsonEncodedContentAsync("/v1/settings/antivirus/scan", latestScanInformation, cancellationToken);

        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Unlike the location calls, a null body does not throw here but becomes Option.None.
    /// </summary>
    public async Task<Option<AntivirusReminder>> GetAntivirusReminder(
        CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<AntivirusReminder>(
            $"/v1/settings/antivirus",
            cancellationToken);

        return response != null
            ? Option<AntivirusReminder>.Some(response)
            : Option<AntivirusReminder>.None;
    }

    public async Task<Option<AntivirusReminder>> PostAntivirusReminder(DateTime reminderDate,
        CancellationToken cancellationToken = default)
    {
        using var response = await _client.PostFromJsonEncodedContentAsync("/v1/settings/antivirus",
            new AntivirusReminderDate(reminderDate),
            cancellationToken);

        // The body is deserialized before the status check, so a non-success status still throws
        // at the next line even when a body was parsed.
        var responseData = await response.Content.ReadAsJsonAsync<AntivirusReminder>();

        response.EnsureSuccessStatusCode();

        return responseData != null
            ? Option<AntivirusReminder>.Some(responseData)
            : Option<AntivirusReminder>.None;
    }

    /// <summary>
    /// Deletes the reminder with no id in the path; any non-success status throws.
    /// </summary>
    public async Task DeleteAntivirusReminder(CancellationToken cancellationToken = default)
    {
        using var response = await _client.DeleteAsync("/v1/settings/antivirus", cancellationToken);

        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// A null reminderDate is passed through unchanged in the AntivirusReminderDate body; result
    /// handling matches PostAntivirusReminder.
    /// </summary>
    public async Task<Option<AntivirusReminder>> UpdateAntivirusReminder(Guid reminderId,
        DateTime? reminderDate, CancellationToken cancellationToken = default)
    {
        using var response = await _client.PatchAsync($"/v1/settings/antivirus/{reminderId}",
            new AntivirusReminderDate(reminderDate),
            cancellationToken);

        var responseData = await response.Content.ReadAsJsonAsync<AntivirusReminder>();

        response.EnsureSuccessStatusCode();

        return responseData != null
            ? Option<AntivirusReminder>.Some(responseData)
            : Option<AntivirusReminder>.None;
    }
}
