/*
 * Stores the code, state and PKCE-style verifier returned by an external sign-in, plus platform,
 * tppv and optional client id, all kept private. GetLoginUri turns them into a relative path under
 * /v2/oauth/{platform} with the values placed directly into the query string.
 */
namespace Calvelix.API.Models
{
    public record ExternalAuthenticationParameters
    {
        public ExternalAuthenticationParameters(string code, string state, string codeVerifier, string platform, int tppv, string clientId = "")
        {
            Code = code;
            State = state;
            CodeVerifier = codeVerifier;
            Platform = platform;
            Tppv = tppv;
            ClientId = clientId;
        }

        private string Code { get; }

        private string State { get; }

        private string CodeVerifier { get; }

        private string Platform { get; }

        private int Tppv { get; }

        private string ClientId { get; }

        public string GetLoginUri()
        {
            var baseUri = $"/v2/oauth/{Platform}?state={State}&codeVerifier={CodeVerifier}&code={Code}";

            // A tppv of zero means none, so the parameter is left out; for example, tppv 3 appends
            // "&tppv=3".
            if (Tppv != 0)
            {
                baseUri += $"&tppv={Tppv}";
            }

            // ClientId defaults to empty, and only a non-empty value appends the clientId
            // parameter.
            if (ClientId != "")
            {
                baseUri += $"&clientId={ClientId}";
            }
            return baseUri;
        }
    }
}
