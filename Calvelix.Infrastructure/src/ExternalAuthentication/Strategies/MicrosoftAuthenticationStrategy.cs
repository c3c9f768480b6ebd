/*
 * Microsoft sign-in strategy with provider name "microsoft" and Tppv 2. The test flag switches the
 * redirect URI, the response HTML and the client id used in the browser parameters. Its map
 * requests a code returned in the query string, PKCE with S256, and the consent prompt. No client
 * id is placed in the properties, so the login exchange always sends an empty one.
 */
using System;
using System.Collections.Generic;
using Calvelix.API.Clients;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ExternalAuthentication.HttpListener;

namespace Calvelix.Infrastructure.ExternalAuthentication.Strategies
{
    public sealed class MicrosoftAuthenticationStrategy : ExternalAuthentication
    {
        private const string ClientID = "<MICROSOFT_CLIENT_ID>";
        private const string TestClientId = "<MICROSOFT_TEST_CLIENT_ID>";
        private const string AuthorizationEndpoint = "https://login.live.com/oauth20_authorize.srf?";
        /// <summary>
        /// Used as it is, without escaping.
        /// </summary>
        private const string Scope = "wl.emails";
        private const string RedirectURI = "https://auth.vpnclient.example/oauthredirect/microsoft";
        private static readonly string ResponseString = "<html><head><meta http-equiv='refresh' content='0;url=https://auth.vpnclient.example/oauthredirect/success'></head></html>";
        private const string TestRedirectURI = "https://auth.vpnclient-test.example/oauthredirect/microsoft";
        private const string TestResponseString = "<html><head><meta http-equiv='refresh' content='0;url=https://auth.vpnclient-test.example/oauthredirect/success'></head></html>";
        private const int Tppv = 2;
        private const string ProviderName = "microsoft";
        private readonly bool IsTestApi;

        public MicrosoftAuthenticationStrategy(
            IAuthorizationClient authorizationClient,
            SettingsStorage settingsStorage,
            bool isTestApi = false,
            ITCPListener tcpListener = null,
            IExternalAuthenticatorAwaiter externalAuthenticatorAwaiter = null)
            : base(authorizationClient, settingsStorage, CreateExternalAuthenticationProperties(isTestApi), tcpListener, externalAuthenticatorAwaiter)
        {
            // Assigned after the base constructor has run. GetAuthParameters is only called during
            // Authenticate, so the flag is set by then.
            IsTestApi = isTestApi;
        }

        /// <summary>
        /// Static because the base constructor needs the properties before this instance exists.
        /// Tppv 2 and the provider name identify the provider to the server.
        /// </summary>
        private static ExternalAuthenticationProperties CreateExternalAuthenticationProperties(bool isTestApi)
        {
            return new ExternalAuthenticationProperties(
                AuthorizationEndpoint,
                isTestApi ? TestResponseString : ResponseString,
                Tppv,
                ProviderName);
        }
        
        protected override Dictionary<string, string> GetAuthParameters(string state, string codeChallenge)
        {
            var redirectUri = IsTestApi ? TestRedirectURI : RedirectURI;
            // Either id reaches only the browser request, never the login exchange.
            var clientId = IsTestApi ? TestClientId : ClientID;
            
            // The redirect URI is the only escaped value. Beyond the Google map, this one adds
            // response_mode "query".
            return new()
            {
                ["response_type"] = "code",
                ["scope"] = Scope,
                ["redirect_uri"] = Uri.EscapeDataString(redirectUri),
                ["client_id"] = clientId,
                ["state"] = state,
                ["code_challenge"] = codeChallenge,
                ["code_challenge_method"] = "S256",
                ["response_mode"] = "query",
                ["prompt"] = "consent"
            };
        }
    }
}
