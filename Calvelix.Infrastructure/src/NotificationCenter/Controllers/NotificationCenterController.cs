/*
 * Fetches the user's in-app notifications through the notification center client and turns them
 * into domain notifications with the mapper. An API key is requested first, and without one the
 * call returns a failed result at once. With a key, the client call and the mapping run inside a
 * policy built once in the constructor. That policy retries on API exceptions, applies a timeout
 * from ApiOptions, and hands a prebuilt failed result to the fallback step.
 */
using NLog;
using Polly;
using Polly.Retry;
using Calvelix.API.NotificationCenter.Clients;
using Calvelix.API.NotificationCenter.TokenProvider;
using Calvelix.API.Options;
using Calvelix.Domain.Functional;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Infrastructure.NotificationCenter.Mapping;
using Calvelix.Utilities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.API.Http.Handlers;

namespace Calvelix.Infrastructure.NotificationCenter.Controllers
{
    public class NotificationCenterController : INotificationCenterController
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly INotificationCenterAuthorizationInfoProvider _authInfoProvider;
        private readonly INotificationCenterClient _client;
        private readonly IInAppNotificationMapper _mapper;

        private readonly NotificationCenterOptions _notificationCenterOptions;
        /// <summary>
        /// Shared by every fetch made through this instance; the delegate it runs gets its
        /// cancellation token from this policy chain, not from the caller.
        /// </summary>
        private readonly IAsyncPolicy<Result<List<InAppNotification>>> _inAppFetchPolicy;

        public NotificationCenterController(INotificationCenterAuthorizationInfoProvider authInfoProvider,
            INotificationCenterClient client, IInAppNotificationMapper mapper,
            NotificationCenterOptions notificationCenterOptions, ApiOptions apiOptions)
        {
            _authInfoProvider = authInfoProvider;
            _client = client;

            _notificationCenterOptions = notificationCenterOptions;
            _mapper = mapper;

            _inAppFetchPolicy = BuildInAppFetchPolicy(apiOptions, notificationCenterOptions);
        }

        public async Task<Result<List<InAppNotification>>> GetInAppNotifications(string userId)
        {
            var apiKey = await _authInfoProvider.GetApiKey();

            // The key is read once before the policy runs, so every retry attempt below sends this
            // same key value.
            if (apiKey.IsSuccess is false)
            {
                return Result.Fail<List<InAppNotification>>("");
            }

            return await _inAppFetchPolicy.ExecuteAsync(async ctx =>
            {
                // The fetch count comes from options, and ctx is the token supplied by the policy
                // chain, so a timeout can cancel the client call.
                var inAppNotifications = await _client.GetInAppNotifications(apiKey.Value, userId,
                    _notificationCenterOptions.CountOfInAppNotificationsToFetch, ctx);

                return Result.Ok(_mapper.Map(inAppNotifications));
            }, CancellationToken.None);
        }

        private IAsyncPolicy<Result<List<InAppNotification>>> BuildInAppFetchPolicy(ApiOptions apiOptions,
            NotificationCenterOptions notificationCenterOptions)
        {
            // Only exceptions accepted by ExceptionHelper.IsApiException are retried; any other
            // exception leaves the retry step at once. With a retry count of 3, the request runs
            // at most four times, with the same fixed sleep from options before each retry.
            var retryPolicy = Policy.Handle<Exception>(ex => ExceptionHelper.IsApiException(ex))
                .WaitAndRetryAsync(notificationCenterOptions.InAppNotificationsFetchRetryCount,
                    _ => notificationCenterOptions.InAppNotificationsFetchSleepDuration,
                    async (ex, timeSpan, retryCount, context) =>
                    {
                        // On a 401 response the provider is asked to refresh its authorization
                        // info before the next attempt, and every retried failure is logged with
                        // its attempt number.
                        if (ex is HttpRequestException httpEx &&
                            httpEx.StatusCode == global::System.Net.HttpStatusCode.Unauthorized)
                        {
                            await _authInfoProvider.TryRefreshAuthorizationInfo();
                        }

                        _logger.Error(ex, $"Failed to execute request, retry: {retryCount}.");
                    });

            // DefaultCancellationTokenDelay from ApiOptions is used as the timeout layered onto
            // the retry policy.
            var timeoutPolicy = retryPolicy.WithTimeoutAsync(apiOptions.DefaultCancellationTokenDelay);

            var fallback = Result.Fail<List<InAppNotification>>("");
            return timeoutPolicy.WithFallbackAsync(fallback);
        }
    }
}
