/*
 * Contract for asynchronously obtaining an authentication token as a plain string.
 */
namespace Calvelix.API.Providers
{
    public interface ITokenProvider
    {
        Task<string> GetAuthenticationToken();
    }
}
