/*
 * Opens a link with the operating system's default handler after passing it and the cached
 * available domain through the constrained-URL service. It can append query parameters:
 * caller-supplied pairs, the user's encrypted email and an authorization hash. The login and
 * logout callbacks keep an encrypted copy of the logged-in user's email in a field that the link
 * builder reads. When that field is empty, the email parameter encrypts the last attempted
 * username instead. TryAddSeparator shares a by-reference flag with the builder so that the "?"
 * separator is written at most once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Resiliency;
using Calvelix.Infrastructure.Encryption.Encryptors;

namespace Calvelix.Infrastructure
{
    public class Browser :
        IBrowser,
        IListenUserLogin,
        IListenUserLogout
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IConstrainedUrl _constrainedUrl;
        private readonly AesEncryption _aes;
        private readonly IUserManager _userManager;
        private readonly IUserAuthenticationManager _authenticationManager;

        /// <summary>
        /// Set at login and emptied at logout; the email parameter falls back to the last attempted
        /// username whenever this is null or empty.
        /// </summary>
        private string _emailEncrypted;

        public Browser(IConstrainedUrl constrainedUrl, AesEncryption aes, IUserManager userManager, IUserAuthenticationManager authenticationManager)
        {
            _constrainedUrl = constrainedUrl;
            _aes = aes;
            _userManager = userManager;
            _authenticationManager = authenticationManager;
        }

        /// <summary>
        /// Only Win32Exception is caught. Errors from the domain lookup, the URL rewrite or the
        /// hash request reach the caller.
        /// </summary>
        public async Task ShowLink(string url, List<string> additionalParameters, bool isEmailNeeded, bool isAuthHashNeeded)
        {
            try
            {
                var cached = await _constrainedUrl.GetCachedAvailableDomain();
                var unconstrainUrl = _constrainedUrl.UnconstrainUrl(url, cached.Url);

                var additionalParams = await TryGetAdditionalParameters(additionalParameters, isEmailNeeded, isAuthHashNeeded);
                // The query text is placed straight onto the URL.
                var processInfo = new ProcessStartInfo(unconstrainUrl + additionalParams) { UseShellExecute = true };
                // With UseShellExecute on, the OS resolves the URL through its registered handler.
                // If launching fails, the resulting Win32Exception is logged and not rethrown.
                Process.Start(processInfo);
            }
            catch (Win32Exception ex)
            {
                _logger.Error(ex);
            }
        }

        public void OnUserLoggedIn(User user)
        {
            // Encrypting once at login lets every later link reuse the ciphertext.
            _emailEncrypted = _aes.Encrypt(user.Email);
        }

        public void OnUserLoggedOut()
        {
            // Empty rather than null, but the builder's IsNullOrEmpty check treats both alike.
            _emailEncrypted = string.Empty;
        }

        /// <summary>
        /// Appends sections in a fixed order: caller pairs joined by "&amp;", then the email, then
        /// the hash. Each section first asks TryAddSeparator, so only the first one emits "?".
        /// Example: ["a=1","b=2"] with both flags false yields "?a=1&amp;b=2"; with nothing
        /// requested the result is empty.
        /// </summary>
        private async Task<string> TryGetAdditionalParameters(IReadOnlyCollection<string> additionalParams, bool isEmailNeeded, bool isAuthHashNeeded)
        {
            var additionalParameters = new StringBuilder();
            var parameterAdded = false;

            // A null list adds nothing, while an empty list still adds "?" because string.Join
            // returns "".
            if (additionalParams != null)
            {
                additionalParameters.Append(TryAddSeparator(ref parameterAdded));
                additionalParameters.Append(string.Join("&", additionalParams));
            }

            if (isEmailNeeded)
            {
                additionalParameters
                    .Append(TryAddSeparator(ref parameterAdded))
                    .Append(CultureInfo.InvariantCulture, $@"&user_email={(string.IsNullOrEmpty(_emailEncrypted) ? _aes.Encrypt(_userManager.GetLastAttemptedUsername()) : _emailEncrypted)}");
            }

            if (isAuthHashNeeded)
            {
                additionalParameters
                    .Append(TryAddSeparator(ref parameterAdded))
                    .Append(CultureInfo.InvariantCulture, $@"&authorization_hash={await _authenticationManager.GetAuthorizationHash()}");
            }

            return additionalParameters.ToString();
        }

        /// <summary>
        /// The first call flips the caller's flag and returns "?"; every later call with the same
        /// flag returns "".
        /// </summary>
        private static string TryAddSeparator(ref bool parameterAdded)
        {
            if (parameterAdded)
            {
                return string.Empty;
            }

            parameterAdded = true;
            return "?";
        }
    }
}
