/*
 * Builds analytics events as form fields and posts them to "/v2/events" through a queued
 * processor. TriggerEvent gets custom dimensions from the cache, then adds the event fields, a
 * random number, the device id and the current user's external id, and enqueues the result on the
 * items processor, which was built with SendRequest as its handler. If a post throws or runs past
 * 15 seconds, its fields go to the persisted container instead. After a post succeeds, everything
 * the container hands back is wrapped again and re-queued, so stored events are retried on the
 * next success. SetUser and ClearUser change the user that later events carry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.API.Http;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Infrastructure.Analytics.Models;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.Analytics;

public class AnalyticsClient : IAnalyticsClient, IAnalyticsUser
{
    private readonly HttpClient _httpClient;
    private readonly PersistedAnalyticsContainer _persistedAnalyticsContainer;
    private readonly IDimensionsCache _dimensionsCache;
    private readonly ItemsProcessor<AnalyticsData> _itemsProcessor;
    private readonly Random _random;
    private readonly IDeviceInfoProvider _deviceInfoProvider;
    /// <summary>
    /// Set by SetUser and reset by ClearUser, and read while each event is built, so an event
    /// carries the user current at TriggerEvent time, not at send time.
    /// </summary>
    private Option<User> _user;

    public AnalyticsClient(HttpClient httpClient, IDimensionsCache dimensionsCache,
                           Calvelix.Persistence.Contracts.VpnSessionAnalytics.IAnalyticsDataStorage analyticsDataStorage, IDeviceInfoProvider deviceInfoProvider)
    {
        _httpClient = httpClient;
        _dimensionsCache = dimensionsCache;
        _persistedAnalyticsContainer = new PersistedAnalyticsContainer(analyticsDataStorage, 200);
        _itemsProcessor = new ItemsProcessor<AnalyticsData>(SendRequest);
        _random = new Random();
        _deviceInfoProvider = deviceInfoProvider;
    }

    public async Task TriggerEvent(Models.EventData eventData)
    {
        Dictionary<string, string> dimensions = await _dimensionsCache.GetCustomDimensions(
            eventData.IsWithAddressInformation, eventData.IsWithUserInfo,
            eventData.IsWithQuickAutoConnectInfo);
        var data = new AnalyticsData(dimensions);
        data.Add("ec", eventData.Category);
        data.Add("ea", eventData.Action);
        data.Add("el", eventData.Label);
        data.Add("ev", eventData.EventValue);
        data.Add("z", GetRandomNumber());
        data.Add("t", "event");
        data.Add("cs", "App");
        data.Add("cm", "windows");
        data.Add("platform", "windows");
        data.Add("cid", await GetDeviceId());
        // With no user set, uid is sent as an empty string.
        data.Add("uid", _user.Map(u => u.ExternalId).GetValueOrDefault(string.Empty));
        _itemsProcessor.Enqueue(data);
    }

    public void SetUser(User user)
    {
        _user = user;
    }

    public void ClearUser()
    {
        _user = Option<User>.None;
    }

    private async Task SendRequest(AnalyticsData data)
    {
        try
        {
            // When the 15-second token fires, the post throws, and the bare catch below stores the
            // event just as it does for any other failure.
            using var cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(15));
            using HttpResponseMessage _ = await _httpClient.PostFormUrlEncodedContentAsync($"/v2/events",
                data.GetAllFields(), cancellationSource.Token);
        }
        catch
        {
            // Any exception from the post ends here, and the early return skips replaying stored
            // data, so retries happen only after a post that did not throw.
            await SaveDataAnalytics(data);
            return;
        }

        // Stored events are re-queued here; if they fail again, SendRequest stores them once more.
        await EnqueueSavedAnalyticsData();
    }

    private async Task<string> GetDeviceId() => await _deviceInfoProvider.GetDeviceId();

    private string GetRandomNumber() => _random.Next().ToString(CultureInfo.InvariantCulture);

    private async Task SaveDataAnalytics(AnalyticsData data)
    {
        // Only the flattened field set is stored, so a replayed event keeps the z, cid and uid
        // values of its first attempt.
        var analyticsDataDto = new Calvelix.Persistence.Contracts.VpnSessionAnalytics.AnalyticsDataDto { Data = data.GetAllFields() };
        await _persistedAnalyticsContainer.TryEnqueue(analyticsDataDto);
    }

    private async Task EnqueueSavedAnalyticsData()
    {
        // Select is deferred, so each stored DTO becomes AnalyticsData only when the sequence is
        // enumerated.
        IEnumerable<AnalyticsData> datas = (await _persistedAnalyticsContainer.DequeueAll())
                                           .Select(d => new AnalyticsData(d.Data));

        _itemsProcessor.Enqueue(datas);
    }
}
