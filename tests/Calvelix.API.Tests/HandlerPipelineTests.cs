using System.IdentityModel.Tokens.Jwt;
using System.Net;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.API.Options;
using Calvelix.API.Parsers;
using Calvelix.API.Providers;
using Calvelix.API.Services;
using Calvelix.Utilities.Timing;
using Xunit;

namespace Calvelix.API.Tests;

public class HandlerPipelineTests
{
    /// <summary>
    /// The fixed instant that FixedClock returns and Jwt dates against, so expiry checks never use
    /// the real clock.
    /// </summary>
    private static readonly DateTime Now = new(2030, 1, 1, 12, 0, 0, DateTimeKind.Utc);

    [Fact]
    public async Task Unauthorized_request_is_sent_again_with_the_renewed_token()
    {
        // Both tokens outlive the five-minute advance period, so only the 401 can start the
        // renewal.
        var oldToken = Jwt(Now.AddHours(1));
        var newToken = Jwt(Now.AddHours(2));
        var tokens = new TokenStore(oldToken, newToken);
        var api = new StubHttpHandler(r => new HttpResponseMessage(
            r.Headers.Authorization?.Parameter == newToken ? HttpStatusCode.OK : HttpStatusCode.Unauthorized));

        var response = await Pipeline(api, tokens).GetAsync("/v1/account/users/me");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // The stub records Authorization at send time: the first attempt carries the old token and
        // the resend carries the new one.
        Assert.Equal(new[] { oldToken, newToken }, api.Requests.Select(r => r.Authorization));
        Assert.Equal(1, tokens.Refreshes);
    }

    [Fact]
    public async Task Token_about_to_expire_is_renewed_before_sending_and_a_refused_renewal_is_not_retried()
    {
        // Two minutes left falls inside RefreshTokenInAdvancePeriodInMinutes = 5, so renewal
        // happens before the first send.
        var expiring = Jwt(Now.AddMinutes(2));
        var renewed = Jwt(Now.AddHours(1));
        var tokens = new TokenStore(expiring, renewed);
        var api = new StubHttpHandler(_ => new HttpResponseMessage(HttpStatusCode.OK));

        await Pipeline(api, tokens).GetAsync("/v1/account/users/me");

        Assert.Equal(renewed, api.Requests.Single().Authorization);

        // With renewed null the refresh leaves the token unchanged, and the test expects the 401
        // back after a single request.
        var stuck = new TokenStore(Jwt(Now.AddHours(1)), null);
        var refusing = new StubHttpHandler(_ => new HttpResponseMessage(HttpStatusCode.Unauthorized));
        var response = await Pipeline(refusing, stuck).GetAsync("/v1/account/users/me");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Single(refusing.Requests);
    }

    [Fact]
    public async Task Unreachable_domain_is_retried_through_the_alternative_domain()
    {
        // Only the primary host throws, so a second request must target the host
        // GetAvailableDomain gives.
        var api = new StubHttpHandler(r => r.RequestUri.Host == "api.primary.test"
            ? throw new HttpRequestException("no route")
            : new HttpResponseMessage(HttpStatusCode.OK));
        var resiliency = new ResiliencyHandler(new Domains(), new ApiOptions
        {
            DefaultCancellationTokenDelay = TimeSpan.FromSeconds(5),
            DefaultHttpClientTimeoutDelay = TimeSpan.FromSeconds(5),
            IsTestApi = false
        });
        IHttpClientFactory factory = new HttpClientFactory(null);
        var client = factory.Create(ApiEndpointUrlHelpers.CreateCalvelixRootUrl("primary.test"), api, resiliency);

        var response = await client.GetAsync("/v1/server/clusters/generic");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal(new[] { "https://api.primary.test/v1/server/clusters/generic", "https://api.mirror.test/v1/server/clusters/generic" },
            api.Requests.Select(r => r.Uri.AbsoluteUri));
    }

    [Fact]
    public async Task Host_is_sent_to_the_resolved_address_keeping_its_name()
    {
        var api = new StubHttpHandler(_ => new HttpResponseMessage(HttpStatusCode.OK));
        IHttpClientFactory factory = new HttpClientFactory(null);
        // The resolver maps only api.primary.test, to 192.0.2.10.
        var client = factory.Create("https://api.primary.test:8443", api, new DnsResolvingHandler(new Resolver()));

        await client.GetAsync("/v1/account/users/me");

        var request = api.Requests.Single();
        Assert.Equal("https://192.0.2.10:8443/v1/account/users/me", request.Uri.AbsoluteUri);
        // The URI takes the address, while the Host header keeps the name and port 8443.
        Assert.Equal("api.primary.test:8443", request.Host);
    }

    /// <summary>
    /// One retry with 1 ms between attempts keeps failed token calls short.
    /// </summary>
    private static HttpClient Pipeline(HttpMessageHandler api, TokenStore tokens)
    {
        var parser = new JwtTokenParser();
        var options = new RefreshTokenOptions
        {
            RefreshTokenInAdvancePeriodInMinutes = 5,
            TokenHttpClientRetryCount = 1,
            TokenHttpClientTimeoutBetweenRetriesInMilliseconds = 1,
            TokenHttpClientTimeoutInSeconds = 5
        };
        IHttpClientFactory factory = new HttpClientFactory(null);
        return factory.Create("https://api.primary.test", api,
            new TokenRenewalHandler(tokens, tokens, new TokenRenewalEvaluator(parser, new FixedClock()), options),
            new AuthenticationHandler(tokens, parser));
    }

    /// <summary>
    /// notBefore is an hour before Now, so the token is already valid at the fixed clock time.
    /// </summary>
    private static string Jwt(DateTime validTo) =>
        new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(notBefore: Now.AddHours(-1), expires: validTo));

    /// <summary>
    /// Holds the current token; a refresh swaps in the renewed one, if the API would give one.
    /// </summary>
    private sealed class TokenStore(string current, string renewed) : ITokenProvider, ITokenRefresher
    {
        public int Refreshes { get; private set; }

        public Task<string> GetAuthenticationToken() => Task.FromResult(current);

        public Task RefreshTokens()
        {
            Refreshes++;
            // A null renewed value stands for a renewal that yields no new token.
            current = renewed ?? current;
            return Task.CompletedTask;
        }
    }

    private sealed class FixedClock : ITimeProvider
    {
        public DateTime Now() => HandlerPipelineTests.Now;
        public DateTime NowUtc() => HandlerPipelineTests.Now;
        /// <summary>
        /// Now has DateTimeKind.Utc, so the implicit conversion gives a zero offset.
        /// </summary>
        public DateTimeOffset NowUtcWithOffset() => HandlerPipelineTests.Now;
        public DateTime Today() => HandlerPipelineTests.Now.Date;
        public DateTime UnixStartTime() => DateTime.UnixEpoch;
    }

    private sealed class Domains : IConstrainedUrlProvider
    {
        public Task<AvailableDomain> GetAvailableDomain(string unavailableDomain = null) =>
            Task.FromResult(new AvailableDomain("mirror.test", false, "api.mirror.test"));

        public Task<AvailableDomain> GetCachedAvailableDomain() => Task.FromResult(GetDefaultDomain());

        public AvailableDomain GetDefaultDomain() => new("primary.test", false, "api.primary.test");

        /// <summary>
        /// Replacing the domain turns api.primary.test into api.mirror.test for the retried
        /// request.
        /// </summary>
        public string UnconstrainUrl(string url, string availableUrl) => url.Replace("primary.test", availableUrl);

        public string UnconstrainProxyUrl(string availableUrl) => availableUrl;
    }

    private sealed class Resolver : IHostnameResolverProvider
    {
        public Task<string> ResolveHostname(string hostname, bool useCache = true) =>
            Task.FromResult(hostname == "api.primary.test" ? "192.0.2.10" : null);
    }
}
