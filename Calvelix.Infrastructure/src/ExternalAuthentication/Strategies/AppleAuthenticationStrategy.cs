/*
 * Apple sign-in strategy with provider name "apple" and Tppv 0. The test flag switches both the
 * redirect URI and the HTML returned to the browser between the production and test hosts. Its
 * parameter map asks for a code with the form_post response mode and carries the state and scope.
 * Unlike the Google and Microsoft maps, it has no code_challenge entries.
 */
using System;
using System.Collections.Generic;
using Calvelix.API.Clients;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ExternalAuthentication.HttpListener;

namespace Calvelix.Infrastructure.ExternalAuthentication.Strategies
{
    public sealed class AppleAuthenticationStrategy : ExternalAuthentication
    {
        /// <summary>
        /// Always used in the parameter map, whether or not the test flag is set.
        /// </summary>
        private const string ClientID = "<APPLE_CLIENT_ID>";
        private const string AuthorizationEndpoint = "https://appleid.apple.com/auth/authorize?";
        /// <summary>
        /// Already percent-encoded, with %20 between scopes, so it is used without further
        /// escaping.
        /// </summary>
        private const string Scope = "name%20email";
        private static readonly string RedirectURI = "https://auth.vpnclient.example/oauthredirect/apple";
        private static readonly string ResponseString = "<html><head><meta http-equiv='refresh' content='0;url=https://auth.vpnclient.example/oauthredirect/success'></head></html>";
        private static readonly string TestResponseString = "<html><head><meta http-equiv='refresh' content='0;url=https://auth.vpnclient-test.example/oauthredirect/success'></head></html>";
        private const int Tppv = 0;
        private const string ProviderName = "apple";
        private const string TestRedirectURI = "https://auth.vpnclient-test.example/oauthredirect/apple";
        /// <summary>
        /// Assigned after the base constructor has run. GetAuthParameters is only called later,
        /// during Authenticate, so the flag is set by then.
        /// </summary>
        private readonly bool IsTestApi;

        public AppleAuthenticationStrategy(
            IAuthorizationClient authorizationClient,
            SettingsStorage settingsStorage,
            bool isTestApi = false,
            ITCPListener tcpListener = null,
            IExternalAuthenticatorAwaiter externalAuthenticatorAwaiter = null)
            : base(authorizationClient, settingsStorage, CreateExternalAuthenticationProperties(isTestApi), tcpListener, externalAuthenticatorAwaiter)
        {
            IsTestApi = isTestApi;
        }

        /// <summary>
        /// Static because it runs in the base constructor call, before the instance exists. No
        /// client id is passed, so the properties keep the empty default.
        /// </summary>
        private static ExternalAuthenticationProperties CreateExternalAuthenticationProperties(bool isTestApi)
        {
            return new ExternalAuthenticationProperties(
                AuthorizationEndpoint,
                isTestApi ? TestResponseString : ResponseString,
                Tppv,
                ProviderName);
        }

        /// <summary>
        /// The codeChallenge argument is not used in this map.
        /// </summary>
        protected override Dictionary<string, string> GetAuthParameters(string state, string codeChallenge)
        {
            // Chosen per call from the flag, matching the response HTML picked at construction.
            var redirectUri = IsTestApi ? TestRedirectURI : RedirectURI;

            // Only redirect_uri is escaped here, because the state and the fixed values are used
            // as they are.
            return new()
            {
                ["response_type"] = "code",
                ["response_mode"] = "form_post",
                ["client_id"] = ClientID,
                ["redirect_uri"] = Uri.EscapeDataString(redirectUri),
                ["state"] = state,
                ["scope"] = Scope
            };
        }
    }
}
