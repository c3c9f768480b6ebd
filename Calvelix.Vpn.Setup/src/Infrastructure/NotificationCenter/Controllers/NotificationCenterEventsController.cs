/*
 * Sends notification center events (in-app message actions, app start, connection and log-in)
 * through the notification center client, each wrapped the same way. Every public method hands a
 * delegate to RetryIfNeeded, which fetches the API key first and then runs the delegate once under
 * the timeout-plus-fallback policy built in the constructor. As a result, a send failure normally
 * comes back as false rather than as an exception. Payloads are assembled inside the delegate from
 * the user's external id and, for in-app events, the stored device id. Only in-app events are
 * saved to the repository when sending fails.
 */
namespace Calvelix.Infrastructure.NotificationCenter.Controllers
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using NLog;
  using Polly;
  using Calvelix.API.NotificationCenter.Clients;
  using Calvelix.API.NotificationCenter.Models;
  using Calvelix.API.NotificationCenter.TokenProvider;
  using Calvelix.Domain.Application;
  using Calvelix.Domain.Authentication.UserInfo;
  using Calvelix.Domain.NotificationCenter.EventMetadata;
  using Calvelix.Domain.Settings;
  using Calvelix.Infrastructure.NotificationCenter.Repository;

  public class NotificationCenterEventsController : INotificationCenterEventsController
  {
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly INotificationCenterClient client;
    private readonly INotificationCenterAuthorizationInfoProvider authInfo;
    private readonly INotificationCenterRepository repository;
    private readonly IUserInfoProvider userInfo;
    private readonly SettingsStorage settingsStorage;
    private readonly AppOptions appOptions;
    /// <summary>
    /// Built once and shared by every send; it combines a timeout with a fallback that turns
    /// exceptions into false, and does not run the delegate again.
    /// </summary>
    private readonly IAsyncPolicy<bool> retryPolicy;

    public NotificationCenterEventsController(
      INotificationCenterClient client,
      INotificationCenterAuthorizationInfoProvider authInfo,
      INotificationCenterRepository repository,
      IUserInfoProvider userInfo,
      AppOptions appOptions,
      SettingsStorage settingsStorage)
    {
      this.client = client;
      this.authInfo = authInfo;
      this.repository = repository;
      this.userInfo = userInfo;
      this.appOptions = appOptions;
      this.settingsStorage = settingsStorage;
      this.retryPolicy = CreateRetryPolicy();
    }

    /// <summary>
    /// Saves the event with a fresh Guid whenever the result is false: a missing API key, a
    /// timeout, an exception, a false client reply or an unrecognized event type.
    /// </summary>
    public async Task<bool> PostInAppEvent(InAppEventType eventType, string messageId, long creationDate, string url)
    {
      var success = await RetryIfNeeded(async (accessToken, cancellationToken) =>
      {
        // Metadata is built inside the delegate, so the user and device lookups count against the
        // timeout and their exceptions become false.
        var metadata = await CreateInAppNotificationEventMetadata(messageId, creationDate, url);
        return await PostInAppEvent(eventType, accessToken, metadata, cancellationToken);
      });

      if (!success)
      {
        await repository.SaveFailedInAppEvent(new InAppEventMetadata(Guid.NewGuid(), eventType, messageId, creationDate, url));
      }

      return success;
    }

    /// <summary>
    /// Unlike the in-app path, a false result here is only returned; nothing is stored.
    /// </summary>
    public Task<bool> PostAppStartEvent(DateTimeOffset appStartDate)
    {
      return RetryIfNeeded(async (accessToken, cancellationToken) =>
      {
        var eventMetadata = await GetUserUpdateEventMetadata(appStartDate);
        var success = await client.PostUserUpdateEvent(accessToken, eventMetadata, cancellationToken);

        return success;
      });
    }

    public Task<bool> PostConnectedEvent()
    {
      return RetryIfNeeded(async (accessToken, cancellationToken) =>
      {
        var eventMetadata = await GetUserUpdateEventMetadata();
        var success = await client.PostUserUpdateEvent(accessToken, eventMetadata, cancellationToken);

        return success;
      });
    }

    public Task<bool> PostLogInEvent(long creationDate)
    {
      return RetryIfNeeded(async (accessToken, cancellationToken) =>
      {
        var eventMetadata = await CreateLogInEventMetadata(creationDate);
        var success = await client.PostLogInEvent(accessToken, eventMetadata, cancellationToken);

        return success;
      });
    }

    /// <summary>
    /// The key lookup runs outside the policy, so its exceptions are neither timed out nor caught
    /// by the fallback; an unsuccessful key skips the handler and yields false.
    /// </summary>
    private async Task<bool> RetryIfNeeded(Func<string, CancellationToken, Task<bool>> handler)
    {
      var accessToken = await authInfo.GetApiKey();
      var success = false;
      if (accessToken.Success)
      {
        // CancellationToken.None is enough because the timeout policy passes its own token to the
        // handler and cancels that one when the limit passes; client calls must observe it for the
        // timeout to take effect.
        success = await retryPolicy.ExecuteAsync(async (cancellationToken) =>
        {
          success = await handler(accessToken.Value, cancellationToken);
          return success;
        }, CancellationToken.None);
      }

      return success;
    }

    private async Task<bool> PostInAppEvent(InAppEventType eventType, string accessToken, InAppNotificationEventMetadata eventMetadata, CancellationToken cancellationToken)
    {
      // An unlisted type yields false without a client call, which the public overload then saves
      // as a failed event.
      var success = eventType switch
      {
        InAppEventType.Open => await client.PostInAppOpenEvent(accessToken, eventMetadata, cancellationToken),
        InAppEventType.Close => await client.PostInAppCloseEvent(accessToken, eventMetadata, cancellationToken),
        InAppEventType.UrlClick => await client.PostInAppClickEvent(accessToken, eventMetadata, cancellationToken),
        InAppEventType.Delivery => await client.PostInAppDeliveryEvent(accessToken, eventMetadata, cancellationToken),
        _ => false,
      };

      return success;
    }

    private IAsyncPolicy<bool> CreateRetryPolicy()
    {
      // The option value is taken as whole seconds allowed per handler run.
      var timeoutPolicy = Policy.TimeoutAsync(this.appOptions.DefaultCancellationTokenDelayInSeconds);
      // Handle<Exception> catches everything, including the inner timeout's rejection, logs it and
      // substitutes false.
      var fallbackPolicy = Policy<bool>.Handle<Exception>().FallbackAsync(false, (result, _) =>
      {
        _logger.Error($"Exception while sending notification center event {result.Exception}");
        return Task.CompletedTask;
      });

      // The fallback must be outermost; wrapped the other way round, a timeout exception would
      // escape to the caller.
      return fallbackPolicy.WrapAsync(timeoutPolicy);
    }

    private async Task<InAppNotificationEventMetadata> CreateInAppNotificationEventMetadata(string messageId, long creationDate, string url)
    {
      return new InAppNotificationEventMetadata
      {
        UserId = await userInfo.GetExternalId(),
        MessageId = messageId,
        DeviceInfo = new DeviceInfo
        {
          DeviceId = await settingsStorage.GetDeviceId(),
          PlatformName = NotificationCenterConstants.Platform,
          AppName = Constants.AppName,
        },
        CreationDate = creationDate,
        ClickedUrl = url,
      };
    }

    private async Task<LogInEventMetadata> CreateLogInEventMetadata(long creationDate)
    {
      return new LogInEventMetadata
      {
        UserId = await userInfo.GetExternalId(),
        EventName = NotificationCenterConstants.LogInEventName,
        CreationDate = creationDate,
      };
    }

    /// <summary>
    /// Shared by both user-update events; only the initialization data varies, HasConnected = true
    /// for a connection and AppStartDate for an app start.
    /// </summary>
    private async Task<UserUpdateEventMetadata> GetUserUpdateEventMetadata(UserUpdateInitializationData data)
    {
      return new UserUpdateEventMetadata
      {
        UserId = await userInfo.GetExternalId(),
        DataFields = new UserUpdateDataFields
        {
          InitializationData = data,
        },
        PreferUserId = false,
        MergeNestedObjects = true,
      };
    }

    private async Task<UserUpdateEventMetadata> GetUserUpdateEventMetadata()
    {
      return await GetUserUpdateEventMetadata(new UserUpdateInitializationData { HasConnected = true });
    }

    private async Task<UserUpdateEventMetadata> GetUserUpdateEventMetadata(DateTimeOffset appStartDate)
    {
      return await GetUserUpdateEventMetadata(new UserUpdateInitializationData { AppStartDate = appStartDate });
    }
  }
}
