using System.IdentityModel.Tokens.Jwt;
using Calvelix.API.Clients;
using Calvelix.API.Models;
using Calvelix.API.Options;
using Calvelix.API.Parsers;
using Calvelix.API.Services;
using Calvelix.Messaging;
using Calvelix.Service.Features.Authentication.Commands;
using Calvelix.Service.Features.Authentication.Events;
using Calvelix.Service.Features.Authentication.Exceptions;
using Calvelix.Service.Features.Authentication.Services;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories;
using FluentResults;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// Token renewal as a RenewTokenCommand reaches it: the handler, TokenRenewalService, the token
/// store in LiteDB and the 017 evaluator, with a token client that plays the API.
/// </summary>
public sealed class TokenRenewalTests : IDisposable
{
    private readonly TempDatabase _db = new();
    private readonly FakeTokenClient _api = new();
    private readonly RecordingEvents _events = new();
    private readonly AuthenticationDataRepository _store;
    private readonly ServiceProvider _provider;
    private readonly IMediator _mediator;

    public TokenRenewalTests()
    {
        _store = new AuthenticationDataRepository(_db.Database);
        // The retry count of 2 allows up to three calls per renewal, and the 1 ms delay keeps
        // retries fast. The 10-minute advance period makes a token that expires within 10 minutes
        // stale. The real clock is used, so token expiries are set relative to DateTime.UtcNow.
        _provider = new ServiceCollection()
            .AddSingleton<ITokenClient>(_api)
            .AddSingleton<IAuthenticationDataRepository>(_store)
            .AddSingleton<IEventAggregator>(_events)
            .AddSingleton<IUserLoginService, UserLoginService>()
            .AddSingleton<ITokenParser, JwtTokenParser>()
            .AddSingleton<ITimeProvider, TimeProviderObsolete>()
            .AddSingleton<ITokenRenewalEvaluator, TokenRenewalEvaluator>()
            .AddSingleton(new RefreshTokenOptions
            {
                TokenHttpClientRetryCount = 2,
                TokenHttpClientTimeoutBetweenRetriesInMilliseconds = 1,
                TokenHttpClientTimeoutInSeconds = 5,
                RefreshTokenInAdvancePeriodInMinutes = 10,
            })
            .AddSingleton<ITokenRenewalService, TokenRenewalService>()
            .AddServiceMediatR()
            .BuildServiceProvider();
        _mediator = _provider.GetRequiredService<IMediator>();
    }

    public void Dispose()
    {
        _provider.Dispose();
        _db.Dispose();
    }

    [Fact]
    public async Task Renewal_RetriesAThrowingCall_ThenStoresAndAnnouncesTheNewPair()
    {
        // Still valid for 5 minutes, but inside the 10-minute advance period, so it is renewed.
        var stale = Jwt(DateTime.UtcNow.AddMinutes(5));
        var renewed = Jwt(DateTime.UtcNow.AddHours(1));
        await _store.UpdateTokens(stale, "renew-1");
        // The first call throws and the retry succeeds. Both calls must send the same renew token.
        _api.Answers.Enqueue(() => throw new HttpRequestException("connection reset"));
        _api.Answers.Enqueue(() => new TokenPair { AccessToken = renewed, RenewToken = "renew-2" });

        var token = await _mediator.Send(new RenewTokenCommand { CurrentAuthToken = stale });

        Assert.Equal(renewed, token);
        Assert.Equal(["renew-1", "renew-1"], _api.RenewTokensSent);
        Assert.Equal(renewed, await _store.GetAuthToken());
        Assert.Equal("renew-2", await _store.GetRenewToken());
        var changed = Assert.IsType<TokensChanged>(Assert.Single(_events.Published));
        Assert.Equal("renew-2", changed.RenewToken);
    }

    [Fact]
    public async Task ConcurrentRenewals_OfTheSameStaleToken_CallTheApiOnce()
    {
        var stale = Jwt(DateTime.UtcNow.AddMinutes(-1));
        var renewed = Jwt(DateTime.UtcNow.AddHours(1));
        await _store.UpdateTokens(stale, "renew-1");
        _api.Answers.Enqueue(() => new TokenPair { AccessToken = renewed, RenewToken = "renew-2" });

        // Only one answer is queued. A second API call would dequeue from an empty queue and
        // throw, so the second send must reuse the first renewal.
        var tokens = await Task.WhenAll(
            _mediator.Send(new RenewTokenCommand { CurrentAuthToken = stale }),
            _mediator.Send(new RenewTokenCommand { CurrentAuthToken = stale }));

        Assert.Equal([renewed, renewed], tokens);
        Assert.Single(_api.RenewTokensSent);
    }

    [Fact]
    public async Task Failures_RefusalIsAnnouncedWithoutRetry_ExceptionsAreRetriedThenThrownWithoutAnnouncement()
    {
        var stale = Jwt(DateTime.UtcNow.AddMinutes(-1));
        await _store.UpdateTokens(stale, "renew-1");

        // A failed Result is a refusal. It is not retried, it is announced, and the stored tokens
        // stay as they were.
        _api.Answers.Enqueue(() => Result.Fail<TokenPair>("renew token revoked"));
        var refused = await Assert.ThrowsAsync<TokenRenewalException>(() => _mediator.Send(new RenewTokenCommand { CurrentAuthToken = stale }));

        Assert.Contains("renew token revoked", refused.Message);
        Assert.Single(_api.RenewTokensSent);
        Assert.IsType<AuthTokenRenewalFailed>(Assert.Single(_events.Published));
        Assert.Equal(stale, await _store.GetAuthToken());

        // Three throws match the first call plus two retries. A fourth call would find the queue
        // empty.
        for (var i = 0; i < 3; i++)
        {
            _api.Answers.Enqueue(() => throw new HttpRequestException("unreachable"));
        }
        var unreachable = await Assert.ThrowsAsync<TokenRenewalException>(() => _mediator.Send(new RenewTokenCommand { CurrentAuthToken = stale }));

        Assert.IsType<HttpRequestException>(unreachable.InnerException);
        // One call for the refusal plus three for the exception path.
        Assert.Equal(4, _api.RenewTokensSent.Count);
        // Still only the refusal's event: a thrown renewal is not announced.
        Assert.Single(_events.Published);
        Assert.Equal("renew-1", await _store.GetRenewToken());
    }

    private static string Jwt(DateTime expiresUtc)
    {
        // Carries only an issuer and an expiry, the claim the renewal check reads.
        return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(issuer: "test", expires: expiresUtc));
    }

    private sealed class FakeTokenClient : ITokenClient
    {
        public Queue<Func<Result<TokenPair>>> Answers { get; } = new();
        public List<string> RenewTokensSent { get; } = new();

        public Task<Result<TokenPair>> GetRenewedAccessToken(string renewToken, CancellationToken cancellationToken = default)
        {
            RenewTokensSent.Add(renewToken);
            // Dequeue throws on an empty queue, so any call the test did not plan for fails it.
            return Task.FromResult(Answers.Dequeue()());
        }
    }
}
