using Caliburn.Micro;
using Calvelix.API.Clients;
using Calvelix.API.Subscriptions.Clients;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ExternalAuthentication.Strategies;
using Calvelix.Infrastructure.Features.Authentication.Clients;
using Calvelix.Infrastructure.Features.Authentication.Errors;
using Calvelix.Infrastructure.Features.Authentication.Managers;
using Calvelix.Infrastructure.Features.Authentication.Providers;
using Calvelix.Infrastructure.LoginWithCode;
using Calvelix.Infrastructure.Subscriptions;
using Calvelix.ServiceContracts.Authentication.Models;
using Calvelix.ServiceContracts.Authentication.Responses;
using Calvelix.Utilities.Functional;
using FluentResults;
using NSubstitute;
using NSubstitute.ExceptionExtensions;
using ApiSubscription = Calvelix.API.Subscriptions.Models.Subscription;

namespace Calvelix.Infrastructure.Tests;

/// <summary>
/// Sign-in, login with a code, token synchronization with the service and the subscription state,
/// through the app's clients and managers with the service and API answers stood in.
/// </summary>
public class AuthenticationAndAccountTests
{
    [Fact]
    public async Task ExternalSignInWithoutAnAccountHandsTheEmailAndRegistrationTokenToTheRegistrationScreen()
    {
        var client = Substitute.For<IExternalAuthenticationClient>();
        client.LoginWithGoogle().Returns(Result.Ok(new ExternalLoginResponse
        {
            AuthToken = null!,
            RenewToken = null!,
            UserEmail = "user@example.test",
            RegistrationToken = "registration-token",
            Error = ExternalLoginError.CreateAccountUserNotFound
        }));

        var error = await Assert.ThrowsAsync<DomainException>(() => new ServiceGoogleAuthenticationStrategy(client).Authenticate());

        // LoginViewModel opens the registration screen with AdditionalArgs[0] and [1].
        Assert.Equal(DomainExceptionTypes.CreateAccountUserNotFound, error.DomainType);
        Assert.Equal(new object[] { "user@example.test", "registration-token" }, error.AdditionalArgs);
    }

    [Fact]
    public async Task ExternalAccountCreationThatTheApiRefusesFails()
    {
        var authorizationClient = Substitute.For<IAuthorizationClient>();
        authorizationClient.CreateAccount("registration-token", Arg.Any<CancellationToken>())
            .Returns(Result.Fail<API.Http.Handlers.AuthenticationTokenPair>("refused"));

        var error = await Assert.ThrowsAsync<DomainException>(
            () => new GoogleAuthenticationStrategy(authorizationClient, null!).CreateAccount("registration-token"));

        Assert.Equal(DomainExceptionTypes.ExternalCreateAccountFailed, error.DomainType);
    }

    [Fact]
    public async Task ExternalSignInThatTheApiRefusesFails()
    {
        var authorizationClient = Substitute.For<IAuthorizationClient>();
        authorizationClient.Login(Arg.Any<API.Models.ExternalAuthenticationParameters>(), Arg.Any<CancellationToken>())
            .Returns(Result.Fail<API.Http.Handlers.AuthenticationTokenPair>("refused"));

        await Assert.ThrowsAsync<DomainException>(() => new GoogleAuthenticationStrategy(authorizationClient, null!).LoginExternal());
    }

    [Fact]
    public async Task LoginWithCodeReportsTheServicesRefusalsThatTheCodeScreenShows()
    {
        var authorizationClient = Substitute.For<IAuthorizationClient>();
        authorizationClient.PostLoginCode(Arg.Any<CancellationToken>())
            .Returns(new API.Models.LoginCode { Code = "123456", Hash = "code-hash", ExpiresAfter = 600 });
        var timer = Substitute.For<ITimerObsolete>();
        Func<Task> poll = null!;
        timer.When(t => t.Start(Arg.Any<TimeSpan>(), Arg.Any<Func<Task>>(), Arg.Any<bool>()))
            .Do(call => poll = call.Arg<Func<Task>>());
        var userManager = Substitute.For<IUserManager>();
        var manager = new LoginWithCodeManager(authorizationClient, timer, Substitute.For<IAnalyticsController>(), userManager);
        var reported = new List<DomainExceptionTypes>();
        manager.LoginWithCodeExceptionOccurred += (_, e) => reported.Add(e.DomainType);

        Assert.True(await manager.TryFetchLoginCode());
        // The errors UserAuthenticationManager makes of the service's LoginWithHash answer.
        userManager.Login("code-hash").Returns(Result.Fail(new TooManyRequestsError()));
        await poll();
        userManager.Login("code-hash").Returns(Result.Fail(new TwoFactorAuthRequiredError("auth", "renew")));
        await poll();
        userManager.Login("code-hash").Returns(Result.Fail("The code is not confirmed yet"));
        await poll();

        Assert.Equal(new[] { DomainExceptionTypes.ApiTooManyRequests, DomainExceptionTypes.TwoFactorAuthenticationRequired }, reported);
    }

    [Fact]
    public async Task AtStartTheStoredUserIsSignedInWhenTheApiCannotBeReached()
    {
        var userClient = Substitute.For<IUserClient>();
        userClient.GetUser(Arg.Any<CancellationToken>()).ThrowsAsync(new HttpRequestException("unreachable"));
        var tokenProvider = Substitute.For<IAuthTokenProvider>();
        tokenProvider.GetAuthToken().Returns(Option<string>.Some("stored-token"));
        var storedUser = new User("1", "user@example.test", "service-user", "service-password", "external", Array.Empty<string>());
        var settings = Substitute.For<ISettingsStorage>();
        settings.GetUser().Returns(Option<User>.Some(storedUser));
        var manager = new UserAuthenticationManager(Substitute.For<IAuthenticationClient>(), Substitute.For<IAuthorizationClient>(),
            userClient, settings, tokenProvider, Substitute.For<IEventAggregator>());

        var user = await manager.GetUserDetails();

        Assert.Same(storedUser, user.Value);
    }

    [Fact]
    public async Task TokensHandedToTheServiceLeaveTheAppWithoutItsRenewTokenAndHaveTheUserReadAgain()
    {
        var settings = Substitute.For<ISettingsStorage>();
        settings.GetAuthToken().Returns(Option<string>.Some("auth-token"));
        settings.GetRenewTokenForSyncPurposes().Returns(Option<string>.Some("renew-token"));
        var client = Substitute.For<IAuthenticationClient>();
        client.SynchronizeTokens("auth-token", "renew-token").Returns(Result.Ok());
        var events = Substitute.For<IEventAggregator>();

        await new TokenStorageSynchronizationManager(settings, client, events)
            .HandleAsync(new VpnServiceAvailabilityChanged { IsConnected = true }, CancellationToken.None);

        await settings.Received().ClearRenewToken();
        // UserManager reads the user's details again on AuthTokensSynchronized.
        await events.Received().PublishAsync(Arg.Any<AuthTokensSynchronized>(), Arg.Any<Func<Func<Task>, Task>>(), Arg.Any<CancellationToken>());
    }

    [Theory]
    [InlineData("Expired", true)]
    [InlineData("active", false)]
    public async Task TheSubscriptionCountsAsExpiredOnlyWhenTheApiSaysSo(string status, bool isExpired)
    {
        var apiClient = Substitute.For<ISubscriptionApiClient>();
        apiClient.GetCurrentSubscription().Returns(Option<ApiSubscription>.Some(new ApiSubscription
        {
            Id = Guid.NewGuid(), Name = "Plan", Status = status, ExpiresAt = DateTime.UtcNow.AddDays(30)
        }));

        var subscription = await new SubscriptionsController(apiClient).GetCurrentSubscription();

        Assert.Equal(isExpired, subscription.Value.Value.IsExpired);
    }
}
