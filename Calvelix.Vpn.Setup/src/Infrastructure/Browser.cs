/*
 * Opens a link through Process.Start, built from a base that ConstrainedUrl resolves from the
 * given url plus a query string that ComposeLink appends. The query can carry caller-supplied
 * parameters, an AES-encrypted email and an authorization hash from the authentication manager.
 * Login and logout notifications store the signed-in user's encrypted email in a field that
 * ComposeLink reads, so the email put in a link depends on which of those notifications arrived
 * last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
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
    public class Browser : IBrowser, IListenUserLogin, IListenUserLogout
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ConstrainedUrl constrainedUrl;
        private readonly AesEncryption aes;
        private readonly IUserManager userManager;
        private readonly IUserAuthenticationManager authenticationManager;

        /// <summary>
        /// Encrypted email of the logged-in user, null before any login and empty after logout, and
        /// ComposeLink falls back to the last attempted username in both cases.
        /// </summary>
        private string currentUserEmail;

        public Browser(ConstrainedUrl constrainedUrl, AesEncryption aes, IUserManager userManager, IUserAuthenticationManager authenticationManager)
        {
            this.constrainedUrl = constrainedUrl;
            this.aes = aes;
            this.userManager = userManager;
            this.authenticationManager = authenticationManager;
        }

        public async Task ShowLink(string url, List<string> additionalParameters, bool isEmailNeeded, bool isAuthHashNeeded)
        {
            try
            {
                string resourcesDirectory = await constrainedUrl.UnconstrainUrl(url);
                string link = await ComposeLink(additionalParameters, isEmailNeeded, isAuthHashNeeded);
                // Only a Win32Exception from this launch is logged and swallowed, and failures
                // while resolving the url or composing the link propagate to the caller.
                Process.Start(resourcesDirectory + link);
            }
            catch (Win32Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public void OnUserLoggedIn(User user)
        {
            currentUserEmail = aes.Encrypt(user.Email);
        }

        public void OnUserLoggedOut()
        {
            currentUserEmail = string.Empty;
        }

        private async Task<string> ComposeLink(IReadOnlyCollection<string> additionalParameters, bool isEmailNeeded, bool isAuthHashNeeded)
        {
            StringBuilder result = new StringBuilder();
            // AppendQuery writes the first-query symbol once, before whichever group comes first,
            // and the email and hash constants are appended directly after any earlier group with
            // nothing inserted between them by this method.
            bool isExtraQueryAppended = false;

            void AppendQuery()
            {
                if (isExtraQueryAppended)
                {
                    return;
                }

                isExtraQueryAppended = true;
                result.Append(TermsConsts.FIRST_QUERY_SYMBOL);
            }

            // A null list skips this group, but an empty list still appends the first-query symbol
            // followed by an empty join.
            if (additionalParameters != null)
            {
                AppendQuery();
                result.Append(string.Join(TermsConsts.QUERY_PARAMETER_SEPARATOR, additionalParameters));
            }

            if (isEmailNeeded)
            {
                AppendQuery();
                // When no email is stored, for example before a login completes, the last
                // attempted username is encrypted and used instead.
                result.Append(TermsConsts.EMAIL_QUERY_PARAMETERS_STATIC + ((string.IsNullOrEmpty(currentUserEmail) ? aes.Encrypt(userManager.GetLastAttemptedUsername()) : currentUserEmail)));
            }

            if (isAuthHashNeeded)
            {
                AppendQuery();
                // The hash group is written after the others, so when requested it is always the
                // final part of the link.
                string authHash = await authenticationManager.GetAuthorizationHash();
                result.Append(TermsConsts.AUTH_HASH_QUERY_PARAMETER + authHash);
            }
            return result.ToString();
        }
    }
}
