/*
 * Hub filter that lets a hub method run only when the connection has a valid authentication
 * context. On connect, the public-key and token headers are copied into the connection's Items. On
 * each invocation, IsAuthorized reads them back, looks up the context by public key through the
 * authentication service, and checks the token and the called method before passing the call on.
 * On disconnect, the context for that public key is removed from the service.
 */
using Calvelix.AntivirusService.Connection.Exceptions;
using Calvelix.Communication.Internal.Server.Authentication;
using System.Reflection;
using Calvelix.Communication.Internal.Server.Authorization;
using MethodDescriptor = Calvelix.Communication.Internal.Server.Authorization.MethodDescriptor;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace Calvelix.AntivirusService.Connection.Filters;

public class AuthenticationFilter : IHubFilter
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IAuthenticationService _authenticationService;

    public AuthenticationFilter(IAuthenticationService authenticationService)
    {
        _authenticationService = authenticationService;
    }

    public ValueTask<object?> InvokeMethodAsync(HubInvocationContext invocationContext,
        Func<HubInvocationContext, ValueTask<object?>> next)
    {
        // Exceptions raised before next returns its ValueTask are logged and rethrown as
        // Unauthorized. This includes the one thrown just below and lookup failures.
        try
        {
            var authorized = IsAuthorized(invocationContext);
            if (!authorized)
            {
                _logger.Warn("Unauthorized to execute " + invocationContext.HubMethod.Name);
                throw new HubConnectionException("Unauthorized");
            }

            return next(invocationContext);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Error occured during authorization");
            throw new HubConnectionException("Unauthorized", e);
        }
    }

    public async Task OnConnectedAsync(HubLifetimeContext context, Func<HubLifetimeContext, Task> next)
    {
        var httpContext = context.Context.GetHttpContext();
        // Without an HTTP context, no Items are set, so later invocations read an empty key and
        // are refused.
        if (httpContext == null)
        {
            await next(context);
            return;
        }
        // Headers are read once here; invocations later see only these stored copies. A missing
        // header is stored as an empty string.
        context.Hub.Context.Items["connection-publickey"] = GetHeaderValueOrDefault(httpContext, "connection-publickey");
        context.Hub.Context.Items["connection-token"] = GetHeaderValueOrDefault(httpContext, "connection-token");

        await next(context);
    }


    public async Task OnDisconnectedAsync(HubLifetimeContext context, Exception? exception, Func<HubLifetimeContext, Exception?, Task> next)
    {
        var httpContext = context.Context.GetHttpContext();
        if (httpContext == null)
        {
            await next(context, exception);
            return;
        }
        // The key is taken from the same header used at connect, so it matches the context looked
        // up during invocations.
        var key = GetHeaderValueOrDefault(httpContext, "connection-publickey");
        _authenticationService.RemoveAuthenticationContext(key);

        await next(context, exception);
    }

    private bool IsAuthorized(HubInvocationContext context)
    {
        var key = GetAuthenticationValue(context, "connection-publickey");
        var token = GetAuthenticationValue(context, "connection-token");

        // A connection that never sent the header fails here, before any lookup.
        if (string.IsNullOrEmpty(key))
        {
            _logger.Warn("Unauthorized, public key not found");
            return false;
        }

        var authorizationContext = _authenticationService.GetAuthenticationContext(key);
        if (authorizationContext == null)
        {
            _logger.Warn("Unauthorized, auth context not found");
            return false;
        }

        var methodDescriptor = GetCallingMethod(context);
        // The && short-circuits, so method authorization runs only after the token validates.
        return authorizationContext.ValidateToken(token) && authorizationContext.IsAuthorized(methodDescriptor);
    }

    private static string GetHeaderValueOrDefault(HttpContext context, string key)
    {
        if (!context.Request.Headers.TryGetValue(key, out var values))
        {
            return string.Empty;
        }

        // With several values for the header, only the first is used.
        return values.FirstOrDefault() ?? string.Empty;
    }

    private static string GetAuthenticationValue(HubInvocationContext context, string key)
    {
        if (!context.Hub.Context.Items.TryGetValue(key, out var value))
        {
            return string.Empty;
        }

        // A null item gives an empty string, like a missing one.
        return value?.ToString() ?? string.Empty;
    }

    private static MethodDescriptor GetCallingMethod(HubInvocationContext context)
    {
        // The descriptor carries the hub method name and its custom attributes, so checks can
        // depend on attributes placed on the method.
        var attributes = context.HubMethod.GetCustomAttributes().ToArray();
        return new MethodDescriptor(context.HubMethodName, attributes);
    }
}
