/*
 * Declares an asynchronous lookup of the user's external id, which may return null.
 */
namespace Calvelix.Domain.Authentication.UserInfo;

public interface IUserInfoProvider
{
    Task<string?> GetExternalId();
}
