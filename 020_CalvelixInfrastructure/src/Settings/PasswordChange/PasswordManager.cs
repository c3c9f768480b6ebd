using Microsoft.Extensions.Primitives;

using NLog;

using Calvelix.Domain.Authentication;
using Calvelix.Domain.Settings.PasswordChange;
using Calvelix.Infrastructure.Features.Authentication.Clients;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Settings.PasswordChange
{
    public class PasswordManager : IPasswordManager
    {
        public PasswordManager(IAuthenticationClient authenticationClient)
        {
            _authenticationClient = authenticationClient;
        }

        /// <summary>
        /// On success, returns the credentials from the server's response for reauthentication. On
        /// failure, logs every error message and returns the first handled error code, or none when
        /// the result has no errors.
        /// </summary>
        public async Task<PasswordChangeResult> ChangePassword(string oldPassword, string newPassword)
        {
            var result = await _authenticationClient.ChangePassword(oldPassword, newPassword);

            if (result.IsSuccess)
            {
                return new PasswordChangeResult
                {
                    IsSuccessful = true,
                    ReauthenticationCredentials = new ReauthenticationCredentials(result.Value.Username, result.Value.Password)
                };
            }

            _logger.Error($"Password was not changed. Reason - {string.Join(", ", result.Errors.Select(x => x.Message))}");

            return new PasswordChangeResult
            {
                IsSuccessful = false,
                Error = result.Errors.Select(x => x.HandledErrorCode()).FirstOrNone()
            };
        }
        private readonly IAuthenticationClient _authenticationClient;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }
}
