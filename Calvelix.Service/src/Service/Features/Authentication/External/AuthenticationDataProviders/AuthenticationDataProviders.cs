namespace Calvelix.Service.Features.Authentication.External.AuthenticationDataProviders;

/// <summary>
/// Builds the provider's authorization URI from its query parameters.
/// </summary>
public abstract class ExternalAuthenticationDataProviderBase : IExternalAuthenticationDataProvider
{
    /// <summary>
    /// Sent as the body of the loopback response; the meta refresh moves the browser straight on to
    /// the success page.
    /// </summary>
    protected const string SuccessResponse = "<html><head><meta http-equiv='refresh' content='0;url=https://auth.vpnclient.example/oauthredirect/success'></head></html>";

    public abstract string ProviderName { get; }
    public abstract int Tppv { get; }
    public abstract string ClientId { get; }
    public string ResponseContent => SuccessResponse;
    protected abstract string AuthorizationEndpoint { get; }

    public string GetAuthRequestUri(string state, string codeChallenge)
    {
        // Values are joined as given and not escaped here, so each provider passes redirect_uri
        // already escaped and spaces in scope as %20. Example: response_type=code and state=abc
        // give "response_type=code&state=abc".
        var query = string.Join("&", GetAuthParameters(state, codeChallenge).Select(p => $"{p.Key}={p.Value}"));
        // Each endpoint ends in '?', so the query is appended directly.
        return AuthorizationEndpoint + query;
    }

    protected abstract Dictionary<string, string> GetAuthParameters(string state, string codeChallenge);
}

public class GoogleAuthenticationDataProvider : ExternalAuthenticationDataProviderBase, IGoogleAuthenticationDataProvider
{
    public override string ProviderName => "google";
    public override int Tppv => 3;
    public override string ClientId => "<GOOGLE_CLIENT_ID>";
    protected override string AuthorizationEndpoint => "https://accounts.google.com/o/oauth2/v2/auth?";

    /// <summary>
    /// prompt=consent asks the provider to show the consent screen on every sign-in.
    /// </summary>
    protected override Dictionary<string, string> GetAuthParameters(string state, string codeChallenge) => new()
    {
        ["response_type"] = "code",
        ["scope"] = "openid%20email%20profile",
        ["redirect_uri"] = Uri.EscapeDataString("https://auth.vpnclient.example/oauthredirect/google"),
        ["client_id"] = ClientId,
        ["state"] = state,
        ["code_challenge"] = codeChallenge,
        ["code_challenge_method"] = "S256",
        ["prompt"] = "consent"
    };
}

public class MicrosoftAuthenticationDataProvider : ExternalAuthenticationDataProviderBase, IMicrosoftAuthenticationDataProvider
{
    public override string ProviderName => "microsoft";
    public override int Tppv => 2;
    public override string ClientId => "<MICROSOFT_CLIENT_ID>";
    protected override string AuthorizationEndpoint => "https://login.live.com/oauth20_authorize.srf?";

    /// <summary>
    /// response_mode query returns code and state in the redirect URL's query string.
    /// </summary>
    protected override Dictionary<string, string> GetAuthParameters(string state, string codeChallenge) => new()
    {
        ["response_type"] = "code",
        ["scope"] = "wl.emails",
        ["redirect_uri"] = Uri.EscapeDataString("https://auth.vpnclient.example/oauthredirect/microsoft"),
        ["client_id"] = ClientId,
        ["state"] = state,
        ["code_challenge"] = codeChallenge,
        ["code_challenge_method"] = "S256",
        ["response_mode"] = "query",
        ["prompt"] = "consent"
    };
}

public class AppleAuthenticationDataProvider : ExternalAuthenticationDataProviderBase, IAppleAuthenticationDataProvider
{
    public override string ProviderName => "apple";
    public override int Tppv => 0;
    public override string ClientId => "<APPLE_CLIENT_ID>";
    protected override string AuthorizationEndpoint => "https://appleid.apple.com/auth/authorize?";

    /// <summary>
    /// Apple's result arrives as a form POST (response_mode form_post), which the listener reads
    /// from the request body instead of the URL. codeChallenge is not added here.
    /// </summary>
    protected override Dictionary<string, string> GetAuthParameters(string state, string codeChallenge) => new()
    {
        ["response_type"] = "code",
        ["response_mode"] = "form_post",
        ["client_id"] = ClientId,
        ["redirect_uri"] = Uri.EscapeDataString("https://auth.vpnclient.example/oauthredirect/apple"),
        ["state"] = state,
        ["scope"] = "name%20email"
    };
}
