/*
 * Changes the account password through the authorization client. Its failures become either a
 * false result or a ChangePasswordException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Errors;
using Calvelix.API.Models;
using Calvelix.API.Models.Request;
using Calvelix.Domain.Settings.PasswordChange;
using Calvelix.Domain.Settings.PasswordChange.Errors;

namespace Calvelix.Infrastructure.Settings.PasswordChange
{
    public class PasswordManager : IPasswordManager
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IAuthorizationClient _authorizationClient;

        public PasswordManager(IAuthorizationClient authorizationClient) =>
            _authorizationClient = authorizationClient;

        public async Task<bool> ChangePassword(string oldPassword, string newPassword)
        {
            using (var cancellationTokenSource = new CancellationTokenSource())
                try
                {
                    return await _authorizationClient.ChangePassword(
                        new ChangePasswordRequestData(oldPassword, newPassword),
                        cancellationTokenSource.Token);
                }
                catch (Exception exception) when (exception is APIException || exception.InnerException is APIException)
                {
                    // An APIException, thrown directly or as the inner exception, counts as a
                    // failed change: it is logged and the method returns false instead of
                    // throwing.
                    Logger.Error(exception, ChangePasswordErrorStrings.PasswordChangeError);
                    return false;
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, ChangePasswordErrorStrings.PasswordChangeError);
                    // Any other failure is logged and replaced by ChangePasswordException. The
                    // original exception is not passed into it, so only the log keeps its details.
                    throw new ChangePasswordException();
                }
        }
    }
}
