/*
 * Gives the current user's ExternalId, or the user's Id when ExternalId is null or empty. When
 * there is no current user, the NoCurrentUser domain exception is logged and an empty string is
 * returned. Other exceptions propagate to the caller.
 */
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Errors;

namespace Calvelix.Domain.Authentication.UserInfo
{
    public class UserInfoProvider : IUserInfoProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IUserManager _userManager;

        public UserInfoProvider(IUserManager userManager)
        {
            _userManager = userManager;
        }

        public async Task<string> GetExternalId()
        {
            try
            {
                var user = await _userManager.GetCurrentUser();

                return !string.IsNullOrEmpty(user.ExternalId) ? user.ExternalId : user.Id;
            }
            catch (DomainException domainException) when (domainException.DomainType == DomainExceptionTypes.NoCurrentUser)
            {
                _logger.Error(domainException, "Current user is empty.");
                return string.Empty;
            }
        }
    }
}
