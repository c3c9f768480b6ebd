/*
 * Declares login and token update, each taking an auth token and a renew token, plus a logout
 * call.
 */
namespace Calvelix.Service.Features.Authentication.Services
{
    public interface IUserLoginService
    {
        Task Login(string authToken, string renewToken);

        Task UpdateLoginTokens(string authToken, string renewToken);

        Task Logout();
    }
}
