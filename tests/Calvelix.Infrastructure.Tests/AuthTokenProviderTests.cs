using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Features.Authentication.Clients;
using Calvelix.Infrastructure.Features.Authentication.Providers;
using Calvelix.Utilities.Functional;
using FluentResults;
using NSubstitute;

namespace Calvelix.Infrastructure.Tests;

public class AuthTokenProviderTests
{
    private readonly ISettingsStorage _storage = Substitute.For<ISettingsStorage>();
    private readonly IAuthenticationClient _service = Substitute.For<IAuthenticationClient>();

    [Fact]
    public async Task StoredTokenIsUsedWithoutAskingTheService()
    {
        // A stored token wins, and the service is never asked.
        _storage.GetAuthToken().Returns(Option<string>.Some("stored-token"));

        var token = await new AuthTokenProvider(_storage, _service).GetAuthenticationToken();

        Assert.Equal("stored-token", token);
        await _service.DidNotReceive().GetAuthToken();
    }

    [Fact]
    public async Task WithoutAStoredTokenTheServiceTokenIsUsed()
    {
        // With no stored token the provider falls back to the service's token.
        _storage.GetAuthToken().Returns(Option<string>.None);
        _service.GetAuthToken().Returns(Result.Ok("service-token"));

        var token = await new AuthTokenProvider(_storage, _service).GetAuthenticationToken();

        Assert.Equal("service-token", token);
    }
}
