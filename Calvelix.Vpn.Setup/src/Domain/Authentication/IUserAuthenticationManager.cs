/*
 * Declares login, logout, two-factor and user-data operations. The two Login overloads take either
 * credentials or an authorization hash, and both return a Result wrapping the User.
 */
using Calvelix.Domain.Functional;
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Authentication
{
    public interface IUserAuthenticationManager
    {
        event EventHandler<User> UserDataRefreshed;

        Task<Result<User>> Login(LoginCredentials loginCredentials);

        Task<Result<User>> Login(string authorizationHash);

        Task<Option<User>> LoginPreviousUser();

        Task Logout();

        Task<User> FetchUserDataFromApi();

        Task<string> GetAuthorizationHash();

        Task<bool> VerifyTwoFactorAuthentication(string code);
    }
}
