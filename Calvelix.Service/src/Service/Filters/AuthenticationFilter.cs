/*
 * Gates every SignalR hub method call on credentials sent by the connection. OnConnectedAsync
 * copies the connection-publickey and connection-token request headers into the connection's
 * Items. Each invocation then reads them back in IsAuthorized and looks up an authentication
 * context by public key. The call needs both a valid token and permission for a MethodDescriptor
 * built from the hub method's name and attributes. OnDisconnectedAsync removes that context, keyed
 * by the public key read again from the headers. Items must be filled at connect time; otherwise
 * the key reads as empty and every call is denied.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Primitives;
using NLog;
using Calvelix.Communication.Internal.Server.Authentication;
using Calvelix.Communication.Internal.Server.Authorization;
using System.Reflection;

namespace Calvelix.Service.Filters
{
    public class AuthenticationFilter : IHubFilter
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly IAuthenticationService _authenticationService;

        public AuthenticationFilter(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        /// <summary>
        /// Every failure is rethrown as the same UnauthorizedAccessException, including the denial
        /// below and any lookup error. A denied call is therefore logged twice, once as a warning
        /// and once as an error. Because next is returned rather than awaited, only synchronous
        /// throws from next are caught here.
        /// </summary>
        public ValueTask<object?> InvokeMethodAsync(HubInvocationContext context, Func<HubInvocationContext, ValueTask<object?>> next)
        {
            try
            {
                var isAuthorized = IsAuthorized(context);
                if (isAuthorized)
                {
                    return next(context);
                }

                _logger.Warn($"Unauthorized to execute {context.HubMethod.Name}");

                throw new UnauthorizedAccessException("Unauthorized");
            }
            catch(Exception ex)
            {
                _logger.Error(ex, "Error occured during authorization");
                throw new UnauthorizedAccessException("Unauthorized");
            }
        }

        public async Task OnConnectedAsync(HubLifetimeContext context, Func<HubLifetimeContext, Task> next)
        {
            // Without an HTTP context nothing is stored in Items, so later invocations on this
            // connection are denied.
            var httpContext = context.Context.GetHttpContext();

            if (httpContext is null)
            {
                await next(context);
                return;
            }

            // An absent header is stored as an empty string, not null.
            context.Hub.Context.Items["connection-publickey"] = GetHeaderValueOrDefault(httpContext, "connection-publickey");
            context.Hub.Context.Items["connection-token"] = GetHeaderValueOrDefault(httpContext, "connection-token");

            await next(context);
        }

        public async Task OnDisconnectedAsync(HubLifetimeContext context, Exception exception, Func<HubLifetimeContext, Exception, Task> next)
        {
            var httpContext = context.Context.GetHttpContext();

            if (httpContext is null)
            {
                await next(context, exception);
                return;
            }

            var connectionPublicKey = GetHeaderValueOrDefault(httpContext, "connection-publickey");
            _authenticationService.RemoveAuthenticationContext(connectionPublicKey);

            await next(context, exception);
        }

        private bool IsAuthorized(HubInvocationContext context)
        {
            var connectionPublicKey = GetAuthenticationValue(context, "connection-publickey");
            var connectionToken = GetAuthenticationValue(context, "connection-token");

            // An empty key fails before any lookup. An empty token is not rejected here; that is
            // left to ValidateToken.
            if (string.IsNullOrEmpty(connectionPublicKey))
            {
                _logger.Warn("Unauthorized, public key not found");
                return false;
            }

            var authContext = _authenticationService.GetAuthenticationContext(connectionPublicKey);
            if (authContext is null)
            {
                _logger.Warn("Unauthorized, auth context not found");
                return false;
            }

            var callingMethod = GetCallingMethod(context);
            // The && short-circuits, so method authorization is checked only when the token
            // validates.
            return authContext.ValidateToken(connectionToken) && authContext.IsAuthorized(callingMethod);
        }

        private static string GetHeaderValueOrDefault(HttpContext context, string headerName)
        {
            if (!context.Request.Headers.TryGetValue(headerName, out StringValues values))
            {
                return string.Empty;
            }

            // For a header with several values, only the first is used.
            return values.FirstOrDefault() ?? string.Empty;
        }

        private static string GetAuthenticationValue(HubInvocationContext context, string headerName)
        {
            if (!context.Hub.Context.Items.TryGetValue(headerName, out var outValue))
            {
                return string.Empty;
            }
           
            return outValue?.ToString() ?? string.Empty;
        }

        private static MethodDescriptor GetCallingMethod(HubInvocationContext context)
        {
            var contextMethodInfo = context.HubMethod;
            // The descriptor pairs the invoked name with every custom attribute on the hub method,
            // which lets authorization depend on attributes.
            return new MethodDescriptor(context.HubMethodName, contextMethodInfo.GetCustomAttributes().ToArray());
        }
    }
}
