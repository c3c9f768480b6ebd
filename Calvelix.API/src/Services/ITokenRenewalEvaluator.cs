/*
 * Contract that decides synchronously whether a token must be refreshed, given how far ahead of
 * time refreshing should happen.
 */
namespace Calvelix.API.Services
{
    public interface ITokenRenewalEvaluator
    {
        bool IsTokenRefreshRequired(string token, TimeSpan refreshTokenInAdvancePeriod);
    }
}
