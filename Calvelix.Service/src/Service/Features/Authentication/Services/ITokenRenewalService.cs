/*
 * Declares token renewal from the current auth token, returning a FluentResults Result that
 * carries a string.
 */
using FluentResults;

namespace Calvelix.Service.Features.Authentication.Services
{
    public interface ITokenRenewalService
    {
        Task<Result<string>> RenewToken(string currentAuthToken);
    }
}
