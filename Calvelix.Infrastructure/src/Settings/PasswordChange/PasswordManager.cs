/*
 * Changes the user's password through the authentication client and turns the outcome into a
 * PasswordChangeResult that carries a failure reason.
 */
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
        /// The service names a refusal by a PasswordChangeFailedReason member; a failed call or an
        /// unknown name gives the reason None. Every failure is logged.
        /// </summary>
        public async Task<PasswordChangeResult> ChangePassword(string oldPassword, string newPassword)
        {
            var result = await _authenticationClient.ChangePassword(oldPassword, newPassword);

            // Success needs both the call itself and the service's own answer to succeed.
            if (result.IsSuccess && result.Value.IsSuccess)
            {
                return new PasswordChangeResult(true);
            }

            // The logged text is the service's error when the call worked, otherwise the messages
            // of all call errors joined by commas.
            var error = result.IsSuccess ? result.Value.Error : string.Join(", ", result.Errors.Select(x => x.Message));
            _logger.Error($"Password was not changed. Reason - {error}");

            // Enum.TryParse matches member names case-sensitively and also accepts numeric
            // strings, so a numeric error text such as "2" gives the value 2 even when no member
            // has that value.
            var reason = result.IsSuccess && Enum.TryParse<PasswordChangeFailedReason>(result.Value.Error, out var parsed)
                ? parsed
                : PasswordChangeFailedReason.None;
            return new PasswordChangeResult(false, reason);
        }
        private readonly IAuthenticationClient _authenticationClient;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }
}
