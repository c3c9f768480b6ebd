/*
 * Builds analytics event records from cached custom dimensions plus event fields, the device id
 * and the current user's external id, and queues them on a background ItemsProcessor that posts
 * each record as form-url-encoded content. If a post throws, including cancellation after 15
 * seconds, the record goes into a persisted queue capped at 200 entries. After a successful post,
 * every persisted record is taken out of storage and queued again for sending. Login and logout
 * notifications set or clear the user whose id is attached to later events.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Settings;
using Calvelix.API.Http;

namespace Calvelix.Infrastructure.Analytics
{
    public class AnalyticsClient : IListenUserLogin, IListenUserLogout
    {
        private readonly HttpClient _httpClient;
        private readonly SettingsStorage _settings;
        private readonly PersistedQueue _storage;
        private readonly IDimensionsCache _dimensionsCache;

        private readonly ItemsProcessor<AnalyticsData> _itemsProcessor;

        private readonly Random _random = new Random();

        private Option<User> _user;
        private string _deviceId;

        public AnalyticsClient(HttpClient httpClient, SettingsStorage settings, IDimensionsCache dimensionsCache, IAnalyticsDataStorage analyticsDataStorage)
        {
            _httpClient = httpClient;
            _settings = settings;
            _dimensionsCache = dimensionsCache;
            _storage = new PersistedQueue(analyticsDataStorage, 200);
            _itemsProcessor = new ItemsProcessor<AnalyticsData>(PostAnalyticsData);
        }

        public async Task TriggerEvent(string category, string action, string label, string eventValue, bool isWithAddressInformation = false, bool isWithUserInfo = true)
        {
            // The two flags go straight to the dimensions cache, so they decide which custom
            // dimensions start the record before the fixed fields are added.
            var analyticsData = new AnalyticsData(await _dimensionsCache.GetCustomDimensions(isWithAddressInformation, isWithUserInfo));
            analyticsData.Add("Category", category);
            analyticsData.Add("Action", action);
            analyticsData.Add("Label", label);
            analyticsData.Add("EventValue", eventValue);
            // Random.Next gives a non-negative int, so each event carries a fresh numeric string.
            analyticsData.Add("Cachebuster", Cachebuster());
            analyticsData.Add("Aip", "1");
            analyticsData.Add("Ds", "app");
            analyticsData.Add("V", "1");
            analyticsData.Add("Cid", await GetDeviceId());
            // When no user is logged in, the field is an empty string. A present Option holding a
            // null user gives null.
            analyticsData.Add("UserId", _user.HasValue ? _user.Value?.ExternalId : string.Empty);
            _itemsProcessor.Enqueue(analyticsData);
        }

        public void OnUserLoggedIn(User user)
        {
            _user = user;
        }

        public void OnUserLoggedOut()
        {
            _user = Option<User>.None;
        }

        private async Task<string> GetDeviceId()
        {
            // The lookup result is cached in the field, but an empty or null result is not kept,
            // so the settings are read again on the next event.
            return _deviceId = string.IsNullOrEmpty(_deviceId)
                ? await _settings.GetDeviceId()
                : _deviceId;
        }

        private string Cachebuster() => _random.Next().ToString();

        private async Task PostAnalyticsData(AnalyticsData analyticsData)
        {
            try
            {
                // The response is only disposed and its content is never read. Any exception in
                // this block, including the 15-second cancellation, sends control to the catch.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(15)))
                using (await _httpClient.PostFormUrlEncodedContentAsync("/", analyticsData.GetAllFields(), cts.Token))
                {
                }
            }
            catch
            {
                PersistDataForFutureUse(analyticsData);
                return;
            }

            // Stored records are resent only after a post has just succeeded. A failed post
            // returns early and never flushes.
            SendPersistedData();
        }

        private void PersistDataForFutureUse(AnalyticsData analyticsData)
        {
            var dto = new AnalyticsDataDto { Data = analyticsData.GetAllFields() };
            // The result of TryEnqueue is ignored, so once 200 records are stored, further failed
            // records are dropped.
            _storage.TryEnqueue(dto);
        }

        private void SendPersistedData()
        {
            // DequeueAll clears storage before these records are posted again. A record that fails
            // again is stored anew by PostAnalyticsData.
            var persisted = _storage.DequeueAll()
                .Select(x => new AnalyticsData(x.Data));

            _itemsProcessor.Enqueue(persisted);
        }
    }
}
