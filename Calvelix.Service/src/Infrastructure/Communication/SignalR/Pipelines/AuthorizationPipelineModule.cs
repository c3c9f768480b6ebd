/*
 * Runs in the SignalR pipeline before each incoming hub method call. It reads the authentication
 * header from the caller's request and resolves an authentication context from its value. The call
 * proceeds only if that context authorizes the target method. Returning false from
 * OnBeforeIncoming stops the invocation, and every failure path, including exceptions, ends in
 * false.
 */
using System;
using Microsoft.AspNet.SignalR.Hubs;
using NLog;
using Calvelix.Infrastructure.Communication.Authentication;

namespace Calvelix.Infrastructure.Communication.SignalR.Pipelines
{
    public class AuthorizationPipelineModule : HubPipelineModule
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IAuthenticationService _authenticationService;

        public AuthorizationPipelineModule(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        protected override bool OnBeforeIncoming(IHubIncomingInvokerContext context)
        {
            try
            {
                var authenticationPayload = GetAuthenticationPayload(context);
                // GetAuthenticationPayload turns a missing header into an empty string, so both
                // missing and empty values are rejected here.
                if (string.IsNullOrEmpty(authenticationPayload))
                {
                    Logger.Warn("AuthorizationPipelineModule do not contains header '" + AuthenticationHeader.Name + "'");
                    return false;
                }

                var authenticationContext = _authenticationService.GetAuthenticationContext(authenticationPayload);
                // A null context is treated as a failed lookup and refuses the call.
                if (authenticationContext == null)
                {
                    Logger.Warn("Validation for provided public key failed");
                    return false;
                }

                var authorized = authenticationContext.IsAuthorized(context.MethodDescriptor);
                if (!authorized)
                {
                    Logger.Warn("Not authorized: " + context.MethodDescriptor.Name);
                }

                return authorized;
            }
            catch (Exception exception)
            {
                // Any exception during lookup or authorization denies the call instead of
                // propagating.
                Logger.Error(exception, "Failed to authorize request");
                return false;
            }
        }

        private static string GetAuthenticationPayload(IHubIncomingInvokerContext context)
        {
            return context.Hub.Context.Headers.Get(AuthenticationHeader.Name) ?? string.Empty;
        }
    }
}
