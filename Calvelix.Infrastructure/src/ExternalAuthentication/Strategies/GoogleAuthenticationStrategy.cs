/*
 * Google sign-in strategy with provider name "google" and Tppv 3. The test flag switches the
 * redirect URI, the response HTML and the client id between the production and test values. Its
 * parameter map uses PKCE with the S256 method and forces the consent prompt. The production
 * client id also goes into the login parameters, and GetClientId exposes it.
 */
using System;
using System.Collections.Generic;
using Calvelix.API.Clients;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ExternalAuthentication.HttpListener;

namespace Calvelix.Infrastructure.ExternalAuthentication.Strategies
{
    public sealed class GoogleAuthenticationStrategy : ExternalAuthentication
    {
        /// <summary>
        /// Sent in both the browser parameters and the login exchange, but only in production.
        /// </summary>
        private const string ClientId = "<GOOGLE_CLIENT_ID>";
        /// <summary>
        /// Used only in the browser parameters. The test login exchange carries an empty client id
        /// instead.
        /// </summary>
        private const string TestClientId = "<GOOGLE_TEST_CLIENT_ID>";
        private const string AuthorizationEndpoint = "https://accounts.google.com/o/oauth2/v2/auth?";
        /// <summary>
        /// Already percent-encoded with %20, so it is not escaped again.
        /// </summary>
        private const string Scope = "openid%20email%20profile";
        private const string RedirectURI = "https://auth.vpnclient.example/oauthredirect/google";
        private const string ResponseString = "<html><head><meta http-equiv='refresh' content='0;url=https://auth.vpnclient.example/oauthredirect/success'></head></html>";
        private const string TestRedirectURI = "https://auth.vpnclient-test.example/oauthredirect/google";
        private const string TestResponseString = "<html><head><meta http-equiv='refresh' content='0;url=https://auth.vpnclient-test.example/oauthredirect/success'></head></html>";
        private const int Tppv = 3;
        private const string ProviderName = "google";
        private readonly bool IsTestApi;

        /// <summary>
        /// Static because it runs inside the base constructor call. For example, with isTestApi
        /// true this yields the test response HTML and an empty client id.
        /// </summary>
        private static ExternalAuthenticationProperties CreateExternalAuthenticationProperties(bool isTestApi)
        {
            return new ExternalAuthenticationProperties(
                AuthorizationEndpoint,
                isTestApi ? TestResponseString : ResponseString,
                Tppv,
                ProviderName,
                isTestApi ? string.Empty : ClientId);
        }

        public GoogleAuthenticationStrategy(
            IAuthorizationClient authorizationClient,
            SettingsStorage settingsStorage,
            bool isTestApi = false,
            ITCPListener tcpListener = null,
            IExternalAuthenticatorAwaiter externalAuthenticatorAwaiter = null)
            : base(authorizationClient, settingsStorage, CreateExternalAuthenticationProperties(isTestApi), tcpListener, externalAuthenticatorAwaiter)
        {
            // Set after the base constructor has run. That is early enough, because
            // GetAuthParameters is only called during Authenticate.
            IsTestApi = isTestApi;
        }
        
        protected override Dictionary<string, string> GetAuthParameters(string state, string codeChallenge)
        {
            var redirectUri = IsTestApi ? TestRedirectURI : RedirectURI;
            // The browser gets the test id in test mode, while the properties hold an empty
            // string, so the two flows carry different client ids.
            var clientId = IsTestApi ? TestClientId : ClientId;
            
            // The challenge is the SHA-256 value the base class computed from the verifier, and
            // the verifier itself is sent later in the login exchange.
            return new()
            {
                ["response_type"] = "code",
                ["scope"] = Scope,
                ["redirect_uri"] = Uri.EscapeDataString(redirectUri),
                ["client_id"] = clientId,
                ["state"] = state,
                ["code_challenge"] = codeChallenge,
                ["code_challenge_method"] = "S256",
                ["prompt"] = "consent"
            };
        }

        /// <summary>
        /// Returns the production id whatever the test flag of any instance.
        /// </summary>
        public static string GetClientId()
        {
            return ClientId;
        }
    }
}
