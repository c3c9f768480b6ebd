using System.Net;
using Calvelix.API.Errors;
using Calvelix.API.Extensions;
using Calvelix.API.Models;
using Calvelix.API.Models.WebContentBlocker;
using Calvelix.API.Providers;
using Xunit;

namespace Calvelix.API.Tests;

public class ClientResponseTests
{
    [Fact]
    public async Task GeneralLocations_are_requested_for_the_users_country_and_parsed()
    {
        // One cluster with a nested entry IP, so the test can read back the id, name, code, load
        // and the IP.
        var handler = new StubHttpHandler(_ => StubHttpHandler.Json("""
            [{ "id": "8f0c3c52-5d0c-4a53-9d55-0d0b0a1c1f11", "name": "Vilnius", "connectionName": "lt-vil",
               "code": "LT", "country": "Lithuania", "load": 42, "tags": ["physical"], "type": "generic",
               "connectionIps": [{ "entry": { "value": "10.0.0.7" } }] }]
            """));
        // The device and dimensions answers are fixed, so the country from FixedCountry is the
        // only input the query depends on.
        var client = new ApiClient("1.0.0.0", new HttpClient(handler) { BaseAddress = new Uri("http://api.test") },
            new NoDimensions(), new FixedDevice(), new FixedCountry("LT"));

        // The expected query pairs isRestricted: true with unrestricted=1.
        var locations = await client.GetGeneralLocations(isRestricted: true);

        // countryCode is the value FixedCountry returns.
        Assert.Equal("/v5/server/clusters/generic?countryCode=LT&unrestricted=1", handler.Requests.Single().Uri.PathAndQuery);
        var location = Assert.Single(locations);
        Assert.Equal(Guid.Parse("8f0c3c52-5d0c-4a53-9d55-0d0b0a1c1f11"), location.Id);
        Assert.Equal(("lt-vil", "LT", 42), (location.ConnectionName, location.Code, location.Load));
        Assert.Equal("10.0.0.7", location.ConnectionIps.Single().Entry.Value);
        Assert.True(location.IsAvailable);
    }

    [Fact]
    public async Task A_failure_status_becomes_a_failed_result_carrying_the_status()
    {
        var handler = new StubHttpHandler(_ => new HttpResponseMessage(HttpStatusCode.NotFound));
        var client = new WebContentBlockerApiClient(new HttpClient(handler) { BaseAddress = new Uri("http://api.test") });

        var result = await client.GetDeviceConfig("device 1");

        Assert.True(result.IsFailed);
        Assert.True(result.HasHttpErrorWith(HttpStatusCode.NotFound));
        // The space in the device id reaches the path as "+".
        Assert.Equal("/v1/settings/web-blocker/devices/device+1/config", handler.Requests.Single().Uri.PathAndQuery);
    }

    [Fact]
    public async Task Token_requests_tell_success_two_factor_rate_limit_and_no_network_apart()
    {
        static TokenClient Client(Func<HttpRequestMessage, HttpResponseMessage> answer) =>
            new(new HttpClient(new StubHttpHandler(answer)) { BaseAddress = new Uri("http://api.test") });

        // "r0" is the renew token sent; the reply's token and renewToken come back as AccessToken
        // and RenewToken.
        var ok = await Client(_ => StubHttpHandler.Json("""{ "token": "a", "renewToken": "r" }""")).GetRenewedAccessToken("r0");
        Assert.Equal(("a", "r"), (ok.Value.AccessToken, ok.Value.RenewToken));

        // A successful reply with twoFactorAuthRequired still fails, and its single error keeps
        // both tokens.
        var twoFactor = await Client(_ => StubHttpHandler.Json("""{ "token": "a", "renewToken": "r", "twoFactorAuthRequired": true }"""))
            .GetToken(new UserCredentials("user", "pass"), "/v1/auth/login");
        var twoFactorError = Assert.IsType<TwoFactorAuthRequiredError>(Assert.Single(twoFactor.Errors));
        Assert.Equal(("a", "r"), (twoFactorError.AccessToken, twoFactorError.RenewToken));

        // A 429 comes back as an HttpError carrying that status, not as an exception.
        var limited = await Client(_ => new HttpResponseMessage(HttpStatusCode.TooManyRequests)).GetRenewedAccessToken("r0");
        Assert.Equal(HttpStatusCode.TooManyRequests, Assert.IsType<HttpError>(Assert.Single(limited.Errors)).StatusCode);

        // The thrown HttpRequestException does not escape the call; it becomes a
        // NetworkUnreachableError.
        var offline = await Client(_ => throw new HttpRequestException("no route")).GetRenewedAccessToken("r0");
        Assert.IsType<NetworkUnreachableError>(Assert.Single(offline.Errors));
    }

    private sealed class NoDimensions : IDimensionsProvider
    {
        public Dictionary<string, string> GetDisconnectState() => new();

        public Task<Dictionary<string, string>> GetCustomDimensions(bool isWithAddressInformation = false,
            bool isWithUserInfo = true, bool isWithQuickAutoConnectInfo = true) => Task.FromResult(new Dictionary<string, string>());
    }

    private sealed class FixedDevice : IDeviceDataProvider
    {
        public Task<string> GetDeviceId() => Task.FromResult("device-1");
    }

    private sealed class FixedCountry(string country) : IUserDataProvider
    {
        public Task<string> GetUsersCountryIsoCode() => Task.FromResult(country);
    }
}
