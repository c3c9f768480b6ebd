/*
 * Immutable provider settings that ExternalAuthentication reads during sign-in. They hold the
 * authorization endpoint, the HTML returned to the browser after the redirect, the Tppv number,
 * the provider name, and a client id that defaults to empty.
 */
namespace Calvelix.Infrastructure.ExternalAuthentication
{
    public sealed class ExternalAuthenticationProperties
    {
        public ExternalAuthenticationProperties(
            string authorizationEndpoint,
            string responseString,
            int tppv,
            string providerName,
            string clientId = "")
        {
            AuthorizationEndpoint = authorizationEndpoint;
            ResponseString = responseString;
            Tppv = tppv;
            ProviderName = providerName;
            ClientId = clientId;
        }
        public string AuthorizationEndpoint { get; }
        public string ResponseString { get; }
        public int Tppv { get; }
        public string ProviderName { get; }
        public string ClientId { get; }
    }
}
