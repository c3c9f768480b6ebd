/*
 * Contract for triggering an asynchronous token refresh that yields no value.
 */
namespace Calvelix.API.Services
{
    public interface ITokenRefresher
    {
        Task RefreshTokens();
    }
}
