/*
 * Declares one async method that returns an external identifier string.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Authentication.UserInfo
{
    public interface IUserInfoProvider
    {
        Task<string> GetExternalId();
    }
}
