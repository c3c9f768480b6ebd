/*
 * Declares extraction of a code string from response content, given an expected state.
 */
namespace Calvelix.Service.Features.Authentication.External.Parsers
{
    public interface IExternalAuthenticationResponseParser
    {
        string ParseCode(string responseContent, string expectedState);
    }
}
