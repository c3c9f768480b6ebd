using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Functional;
using NSubstitute;
using Xunit;

namespace Calvelix.Domain.Tests;

/// <summary>
/// The app's start asks the user manager for the signed-in user once the shell shows its start
/// screen: a user found is published as UserLoggedIn (which leads on to the VPN area, and is the
/// one user the app then holds); none leaves the app signed out, and the start shows the login.
/// </summary>
public class AppStartFirstScreenTests
{
    private readonly IUserAuthenticationManager _authentication = Substitute.For<IUserAuthenticationManager>();
    private readonly IExperimentManager _experiments = Substitute.For<IExperimentManager>();
    private readonly EventAggregator _events = new();
    private readonly List<User> _loggedIn = new();
    private readonly UserManager _userManager;

    public AppStartFirstScreenTests()
    {
        _userManager = new UserManager(_authentication, Substitute.For<IAnalyticsController>(), _events,
            Substitute.For<ISettingsStorage>(), _experiments);
        _events.SubscribeOnPublishedThread(new LoggedInRecorder(_loggedIn));
    }

    [Fact]
    public async Task A_signed_in_user_found_at_start_is_published_as_logged_in()
    {
        var user = new User("1", "user@example.com", "service", "secret", "external-1", Array.Empty<string>());
        _authentication.GetUserDetails().Returns(Option<User>.Some(user));

        var found = await _userManager.GetUserDetails(isAppStart: true);

        Assert.True(found.HasValue);
        Assert.Same(user, Assert.Single(_loggedIn));
        Assert.True(_userManager.IsUserLoggedIn());
        _experiments.Received(1).StartPreparingExperiments("external-1");
        await _experiments.DidNotReceive().PrepareExperimentsAfterLogIn(Arg.Any<string>());
    }

    [Fact]
    public async Task Without_a_user_at_start_nothing_is_published_and_the_app_stays_signed_out()
    {
        _authentication.GetUserDetails().Returns(Option<User>.None);

        var found = await _userManager.GetUserDetails(isAppStart: true);

        Assert.False(found.HasValue);
        Assert.Empty(_loggedIn);
        Assert.False(_userManager.IsUserLoggedIn());
        _experiments.Received(1).StartPreparingExperiments(null);
    }

    private sealed class LoggedInRecorder(List<User> users) : IHandle<UserLoggedIn>
    {
        public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            users.Add(message.User);
            return Task.CompletedTask;
        }
    }
}
