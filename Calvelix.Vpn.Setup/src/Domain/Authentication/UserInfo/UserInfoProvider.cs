/*
 * Resolves an identifier for the current user by asking the user manager for that user. It prefers
 * ExternalId and falls back to Id. A missing current user is logged and yields an empty string
 * instead of an exception.
 */
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Errors;

namespace Calvelix.Domain.Authentication.UserInfo
{
    public class UserInfoProvider : IUserInfoProvider
    {
        private readonly IUserManager userManager;
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public UserInfoProvider(IUserManager userManager)
        {
            this.userManager = userManager;
        }

        public async Task<string> GetExternalId()
        {
            try
            {
                var user = await userManager.GetCurrentUser();
                // Null and empty ExternalId are treated alike, so a user with ExternalId ""
                // returns Id.
                return !string.IsNullOrEmpty(user.ExternalId)
                    ? user.ExternalId
                    : user.Id;
            }
            catch (DomainException e) when (e.DomainType == DomainExceptionTypes.NoCurrentUser)
            {
                // Only the NoCurrentUser case is caught here; any other exception from
                // GetCurrentUser reaches the caller.
                Logger.Error(e);
                return string.Empty;
            }
        }
    }
}
