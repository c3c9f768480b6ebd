/*
 * Sends in-app, app-start, connection and login events for the current user through the
 * notification center client. Each public method passes a request delegate to ExecuteRequest,
 * which gets an API key and runs the delegate under one shared policy: a timeout wrapped inside a
 * fallback to false. The event metadata is built inside that delegate, so the user and device info
 * lookups fall under the same timeout and fallback as the request itself. Only in-app events are
 * written to the repository on failure, where they wait to be resent later.
 */
using NLog;
using Polly;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.API.NotificationCenter.Clients;
using Calvelix.API.NotificationCenter.Models;
using Calvelix.API.NotificationCenter.TokenProvider;
using Calvelix.API.Options;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication.UserInfo;
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Infrastructure.NotificationCenter.Repository;

namespace Calvelix.Infrastructure.NotificationCenter.Controllers
{
    public class NotificationCenterEventsController : INotificationCenterEventsController
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly INotificationCenterClient _client;
        private readonly INotificationCenterAuthorizationInfoProvider _authInfo;
        private readonly INotificationCenterRepository _repository;

        private readonly IUserInfoProvider _userInfo;
        private readonly IDeviceInfoProvider _deviceInfoProvider;

        private readonly ApiOptions _apiOptions;
        /// <summary>
        /// Shared by all requests, and built in the constructor from the timeout in _apiOptions.
        /// </summary>
        private readonly IAsyncPolicy<bool> _requestPolicy;
        /// <summary>
        /// Format string applied to the app start date before it is sent.
        /// </summary>
        private readonly string _iterableDateFormat;

        public NotificationCenterEventsController(INotificationCenterClient client,
            INotificationCenterAuthorizationInfoProvider authInfo, INotificationCenterRepository repository,
            IUserInfoProvider userInfo, IDeviceInfoProvider deviceInfoProvider, ApiOptions apiOptions, TimeFormatOptions timeFormatOptions)
        {
            _client = client;
            _authInfo = authInfo;
            _repository = repository;

            _userInfo = userInfo;
            _deviceInfoProvider = deviceInfoProvider;

            _apiOptions = apiOptions;
            // _apiOptions must already be assigned when this runs, because BuildRequestPolicy
            // reads its timeout from that field.
            _requestPolicy = BuildRequestPolicy();

            _iterableDateFormat = timeFormatOptions.NotificationCenterDateTimeFormat;
        }

        public async Task<bool> PostInAppEvent(InAppEventType eventType, string messageId, long creationDate, string url)
        {
            var isSuccess = await ExecuteRequest(async (apiKey, ctx) =>
            {
                var metadata = await CreateInAppEventMetadata(messageId, creationDate, url);
                return await PostEventByType(eventType, apiKey, metadata, ctx);
            });

            // False covers several cases: a missing API key, an unknown event type, a false reply
            // from the client, a timeout, or any caught exception. In each case the event is
            // stored under a fresh Guid, so a resent event that fails again becomes a new record.
            if (isSuccess is false)
            {
                await _repository.SaveFailedInAppEvent(new InAppEventMetadata(Guid.NewGuid(), eventType, messageId, creationDate, url));
            }

            return isSuccess;
        }

        public async Task<bool> PostAppStartEvent(DateTimeOffset appStartDate)
        {
            return await ExecuteRequest(async (apiKey, ctx) =>
            {
                var metadata = await CreateAppStartEventMetadata(appStartDate);
                return await _client.PostUserUpdateEvent(apiKey, metadata, ctx);
            });
        }

        public async Task<bool> PostConnectedEvent()
        {
            return await ExecuteRequest(async (apiKey, ctx) =>
            {
                var metadata = await CreateConnectionEventMetadata();
                return await _client.PostUserUpdateEvent(apiKey, metadata, ctx);
            });
        }

        public async Task<bool> PostLogInEvent(long creationDate)
        {
            return await ExecuteRequest(async (apiKey, ctx) =>
            {
                var metadata = await CreateLoginEventMetadata(creationDate);
                return await _client.PostLogInEvent(apiKey, metadata, ctx);
            });
        }

        private async Task<bool> PostEventByType(InAppEventType eventType, string apiKey, InAppNotificationEventMetadata metadata, CancellationToken ctx)
        {
            // An unknown event type makes no request and yields false, which PostInAppEvent then
            // treats as a failure and stores.
            return eventType switch
            {
                InAppEventType.Delivery => await _client.PostInAppDeliveryEvent(apiKey, metadata, ctx),
                InAppEventType.Open => await _client.PostInAppOpenEvent(apiKey, metadata, ctx),
                InAppEventType.Close => await _client.PostInAppCloseEvent(apiKey, metadata, ctx),
                InAppEventType.UrlClick => await _client.PostInAppClickEvent(apiKey, metadata, ctx),
                _ => false
            };
        }

        private async Task<bool> ExecuteRequest(Func<string, CancellationToken, Task<bool>> requestFunc)
        {
            var apiKey = await _authInfo.GetApiKey();

            // Without a key no request is made and false is returned unlogged, because the
            // fallback only logs failures that happen inside the policy.
            if (apiKey.IsSuccess is false)
            {
                return false;
            }

            // The outer token is None, so only the timeout policy can cancel ctx; the key value is
            // read once here and passed to the delegate.
            return await _requestPolicy.ExecuteAsync(async ctx =>
            {
                return await requestFunc(apiKey.Value, ctx);
            }, CancellationToken.None);
        }

        private async Task<UserUpdateEventMetadata> CreateAppStartEventMetadata(DateTimeOffset appStartDate)
        {
            // InvariantCulture keeps the formatted date independent of the machine's culture
            // settings.
            var dateString = appStartDate.ToString(_iterableDateFormat, CultureInfo.InvariantCulture);

            return await CreateUserUpdateEventMetadata(new UserUpdateInitializationData
            {
                AppStartDate = dateString
            });
        }

        private async Task<UserUpdateEventMetadata> CreateConnectionEventMetadata()
        {
            return await CreateUserUpdateEventMetadata(new UserUpdateInitializationData
            {
                HasConnected = true
            });
        }

        private async Task<UserUpdateEventMetadata> CreateUserUpdateEventMetadata(UserUpdateInitializationData initializationData)
        {
            // Shared by the app-start and connection events: only InitializationData differs
            // between them, while the user id lookup and both flags are the same.
            return new UserUpdateEventMetadata
            {
                UserId = await _userInfo.GetExternalId(),
                DataFields = new UserUpdateDataFields
                {
                    InitializationData = initializationData
                },
                PreferUserId = false,
                MergeNestedObjects = true
            };
        }

        private async Task<LogInEventMetadata> CreateLoginEventMetadata(long creationDate)
        {
            return new LogInEventMetadata
            {
                UserId = await _userInfo.GetExternalId(),
                EventName = "windowsLoggedIn",
                CreationDate = creationDate
            };
        }

        private async Task<InAppNotificationEventMetadata> CreateInAppEventMetadata(string messageId, long creationDate, string clickedUrl)
        {
            // The user id and device id are fetched anew for every event, while the platform and
            // app names are constants.
            return new InAppNotificationEventMetadata
            {
                UserId = await _userInfo.GetExternalId(),
                MessageId = messageId,
                DeviceInfo = new Calvelix.API.NotificationCenter.Models.DeviceInfo
                {
                    DeviceId = await _deviceInfoProvider.GetDeviceId(),
                    PlatformName = "Windows",
                    AppName = "Calvelix"
                },
                CreationDate = creationDate,
                ClickedUrl = clickedUrl
            };
        }

        private IAsyncPolicy<bool> BuildRequestPolicy()
        {
            var timeoutPolicy = Policy.TimeoutAsync(_apiOptions.DefaultCancellationTokenDelay);
            // Handles every exception, including the rejection thrown by the timeout, by logging
            // it and returning false. A false returned normally by the request is not an
            // exception, so it passes through here unlogged.
            var fallback = Policy<bool>.Handle<Exception>().FallbackAsync(false, (result, context) =>
            {
                _logger.Error($"Failed to execute event due to: {result.Exception}.");
                return Task.CompletedTask;
            });

            // The fallback is the outer layer so that it catches what the inner timeout throws; in
            // the reverse order, a timeout rejection would escape to the caller.
            return fallback.WrapAsync(timeoutPolicy);
        }
    }
}
