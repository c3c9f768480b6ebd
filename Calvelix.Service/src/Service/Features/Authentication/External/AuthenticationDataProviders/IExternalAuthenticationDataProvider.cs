namespace Calvelix.Service.Features.Authentication.External.AuthenticationDataProviders;

/// <summary>
/// What one provider (Google, Microsoft, Apple) needs for the browser sign-in and the token
/// exchange.
/// </summary>
public interface IExternalAuthenticationDataProvider
{
    string ProviderName { get; }
    int Tppv { get; }
    string ClientId { get; }
    string ResponseContent { get; }

    string GetAuthRequestUri(string state, string codeChallenge);
}

public interface IGoogleAuthenticationDataProvider : IExternalAuthenticationDataProvider { }

public interface IMicrosoftAuthenticationDataProvider : IExternalAuthenticationDataProvider { }

public interface IAppleAuthenticationDataProvider : IExternalAuthenticationDataProvider { }
