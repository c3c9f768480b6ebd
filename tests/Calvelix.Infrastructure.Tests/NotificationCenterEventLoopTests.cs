using Calvelix.API.NotificationCenter.Clients;
using Calvelix.API.NotificationCenter.TokenProvider;
using Calvelix.API.Options;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication.UserInfo;
using Calvelix.Domain.Network;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Infrastructure.NotificationCenter.Controllers;
using Calvelix.Infrastructure.NotificationCenter.InAppEvents;
using Calvelix.Infrastructure.NotificationCenter.Repository;
using Calvelix.Utilities.Timing;
using FluentResults;
using NSubstitute;
using NSubstitute.ExceptionExtensions;

namespace Calvelix.Infrastructure.Tests;

public class NotificationCenterEventLoopTests
{
    [Fact]
    public async Task AFailedEventStaysOneStoredRecordWhileTheApiKeepsFailing()
    {
        var stored = new List<InAppEventMetadata>();
        var storage = Substitute.For<INotificationCenterStorage>();
        // Each read returns a fresh copy, so the loop can save and delete while it walks an
        // earlier result.
        storage.GetInAppEvents().Returns(_ => stored.ToList());
        // Saves and deletes are wired to the list, so the record count shows exactly what the
        // repository did.
        storage.SaveInAppEvent(Arg.Do<InAppEventMetadata>(stored.Add));
        storage.DeleteInAppEvent(Arg.Do<Guid>(id => stored.RemoveAll(e => e.Id == id)));
        var repository = new NotificationCenterRepository(storage);

        var client = Substitute.For<INotificationCenterClient>();
        // Every post throws, so the first send and every retry fail.
        client.PostInAppOpenEvent(default!, default!, default).ThrowsAsyncForAnyArgs(new HttpRequestException("unreachable"));
        var authInfo = Substitute.For<INotificationCenterAuthorizationInfoProvider>();
        authInfo.GetApiKey().Returns(Result.Ok("key"));
        var controller = new NotificationCenterEventsController(client, authInfo, repository, Substitute.For<IUserInfoProvider>(),
            Substitute.For<IDeviceInfoProvider>(),
            new ApiOptions { DefaultCancellationTokenDelay = TimeSpan.FromSeconds(5), DefaultHttpClientTimeoutDelay = TimeSpan.FromSeconds(5), IsTestApi = true },
            new TimeFormatOptions("MM/dd/yyyy", "HH:mm:ss", "yyyy-MM-dd HH:mm:ss"));
        var time = Substitute.For<ITimeProvider>();
        // The clock is fixed at the present. The stored event is then well inside the seven-day
        // FailedEventExpiration and is never dropped as expired.
        time.NowUtcWithOffset().Returns(DateTimeOffset.UtcNow);
        var events = new NotificationCenterEvents(time, controller);
        var network = Substitute.For<INetworkObserver>();
        network.IsNetworkAvailable.Returns(true);
        var loop = new NotificationCenterEventLoop(repository, network, events, new NotificationCenterOptions { FailedEventExpiration = TimeSpan.FromDays(7) });

        await events.TrackInAppOpen("msg-1");
        var failed = Assert.Single(stored);
        // A retry that fails again must leave one record with the original creation date. It must
        // not add a copy or restamp the event.
        for (var run = 0; run < 3; run++)
        {
            await loop.TrySendFailedEvents();
        }

        var kept = Assert.Single(stored);
        Assert.Equal((InAppEventType.Open, "msg-1", failed.CreationDate), (kept.EventType, kept.MessageId, kept.CreationDate));
    }
}
