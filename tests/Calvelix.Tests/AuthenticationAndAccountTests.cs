using Caliburn.Micro;
using Calvelix.Anonymous.Authentication.Messages;
using Calvelix.Anonymous.Start.Managers;
using Calvelix.Common.Messages;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Network;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Options;
using Calvelix.Utilities.Functional;
using NSubstitute;

namespace Calvelix.Tests;

/// <summary>
/// The app's start as the shell begins it (AppInitialized): the stored user or the login screen.
/// </summary>
public class AuthenticationAndAccountTests
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task StartSignsInTheStoredUserOrShowsTheLoginAndStartsTheRestrictionChecks(bool hasStoredUser)
    {
        var userManager = Substitute.For<IUserManager>();
        // Only GetUserDetails(true) is stubbed; a call with any other argument gets the
        // substitute's default.
        userManager.GetUserDetails(true).Returns(hasStoredUser
            ? Option<User>.Some(new User("1", "user@example.test", "service-user", "service-password", "external", Array.Empty<string>()))
            : Option<User>.None);
        var events = Substitute.For<IEventAggregator>();
        var scheduler = Substitute.For<IRestrictedModeCheckScheduler>();
        var networkObserver = Substitute.For<INetworkObserver>();
        // The network is reported available in both cases.
        networkObserver.IsNetworkAvailable.Returns(true);
        var options = new RestrictedModeOptions
        {
            IsDefaultDomainBlockedForTestingPurpose = false,
            RestrictedModeCheckInterval = TimeSpan.FromMinutes(5),
            RestrictedModeDomainCheckTimeout = TimeSpan.FromSeconds(10)
        };

        // HandleAsync is called directly, and the substitute aggregator delivers nothing on its
        // own.
        await new StartupLoginManager(userManager, events, scheduler, networkObserver, options)
            .HandleAsync(new AppInitialized(), CancellationToken.None);

        // The shell finishes the start screen's loading on ShowLoginMessage.
        await events.Received(hasStoredUser ? 0 : 1)
            .PublishAsync(Arg.Any<ShowLoginMessage>(), Arg.Any<Func<Func<Task>, Task>>(), Arg.Any<CancellationToken>());
        // The restriction checks start with the option's 5-minute interval whether or not a stored
        // user exists.
        await scheduler.Received().Start(TimeSpan.FromMinutes(5), true);
    }
}
