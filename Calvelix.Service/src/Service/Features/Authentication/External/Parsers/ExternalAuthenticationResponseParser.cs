using System.Web;
using Calvelix.Service.Features.Authentication.External.Exceptions;
using Calvelix.ServiceContracts.Authentication.Models;

namespace Calvelix.Service.Features.Authentication.External.Parsers;

/// <summary>
/// The response is the redirect's query string (or a form body): code and state, or error.
/// </summary>
public class ExternalAuthenticationResponseParser : IExternalAuthenticationResponseParser
{
    public string ParseCode(string responseContent, string expectedState)
    {
        // A full URL is cut down to its query; text without '?' is parsed whole as a form body.
        var query = responseContent.Contains('?') ? responseContent[(responseContent.IndexOf('?') + 1)..] : responseContent;
        var values = HttpUtility.ParseQueryString(query);

        // Checked before state, so a provider error is reported as such even when no state came
        // back.
        if (values["error"] is { } error)
        {
            throw new ExternalAuthenticationException(ExternalLoginError.ExternalAuthenticationProviderException, error);
        }

        // A missing state also counts as a mismatch.
        if (values["state"] != expectedState)
        {
            throw new ExternalAuthenticationException(ExternalLoginError.StateMismatch);
        }

        return values["code"] ?? throw new ExternalAuthenticationException(ExternalLoginError.NoLoginCode);
    }
}
