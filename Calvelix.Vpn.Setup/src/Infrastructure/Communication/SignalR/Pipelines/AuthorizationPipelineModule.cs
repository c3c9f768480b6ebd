/*
 * A SignalR hub pipeline module that decides, for each incoming hub invocation, whether it may
 * run. It reads a public-key header from the request and looks up the matching authentication
 * context. It then asks that context whether the target method is allowed. Returning false from
 * OnBeforeIncoming stops the invocation. Each failure path returns false, including an empty key,
 * a missing record and any exception.
 */
using System;
using Microsoft.AspNet.SignalR.Hubs;
using NLog;
using Calvelix.Infrastructure.Communication.Authentication;

namespace Calvelix.Infrastructure.Communication.SignalR.Pipelines
{
    /// <summary>
    /// Represents pipeline module that authorizes plain non-encrypted
    /// incoming requests.
    /// </summary>
    public class AuthorizationPipelineModule : HubPipelineModule
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IAuthenticationService authenticationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorizationPipelineModule"/> class.
        /// </summary>
        /// <param name="authenticationService">A service that authenticates incoming connections.</param>
        public AuthorizationPipelineModule(IAuthenticationService authenticationService)
        {
            this.authenticationService = authenticationService;
        }

        /// <inheritdoc />
        protected override bool OnBeforeIncoming(IHubIncomingInvokerContext context)
        {
            try
            {
                string connectionKey = GetConnectionKey(context);
                // GetConnectionKey turns a missing header into an empty string, so this one check
                // covers both an absent and a blank key.
                if (string.IsNullOrEmpty(connectionKey))
                {
                    Logger.Warn("Unable to authorize incoming connection for plain (unencrypted) requests.");
                    return false;
                }

                // Both this lookup and the one in EncryptedHubRequestParser go through the
                // authentication service with a public key as input.
                var authenticationContext = authenticationService.GetAuthenticationContext(connectionKey);
                if (authenticationContext == null)
                {
                    Logger.Warn("No authentication record found.");
                    return false;
                }

                // Authorization is per method, so an authenticated client can still be refused a
                // particular hub method.
                bool authorized = authenticationContext.IsAuthorized(context.MethodDescriptor);
                if (!authorized)
                {
                    Logger.Warn($"Unauthorized method invocation: {context.MethodDescriptor.Name}");
                }

                return authorized;
            }
            catch (Exception exception)
            {
                // Exceptions are logged and turned into a denial rather than passed on, so a
                // faulty lookup blocks the call instead of allowing it.
                Logger.Error(exception, "Unexpected SignalR error occurred during authorization.");
                return false;
            }
        }

        private static string GetConnectionKey(IHubIncomingInvokerContext context)
        {
            return context.Hub.Context.Headers.Get(Constants.PublicKeyHeaderKey) ?? string.Empty;
        }
    }
}
