/*
 * ASP.NET Core middleware that checks every request using two headers, a PEM public key and a
 * token. Both are handed to the authentication service. Only requests it accepts reach the rest of
 * the pipeline; others end with 401.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Calvelix.Communication.Internal.Server.Authentication;
using Microsoft.AspNetCore.Http;

namespace Calvelix.Service.Middlewares;

public class ClientProcessAuthenticationMiddleware : IMiddleware
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly IAuthenticationService _authenticationService;

    public ClientProcessAuthenticationMiddleware(IAuthenticationService authenticationService)
    {
        _authenticationService = authenticationService;
    }

    public async Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        Logger.Info("Validating connection");

        var publicKeyPem = GetHeader(context.Request, "connection-publickey");
        var token = GetHeader(context.Request, "connection-token");

        // A missing or unreadable header arrives here as null, and the authentication service
        // decides how a null key or token is treated.
        var isConnectionAllowed = _authenticationService.ValidateConnection(publicKeyPem, token);

        if (isConnectionAllowed)
        {
            Logger.Info("Token validation successful");
            await next.Invoke(context);
        }
        else
        {
            Logger.Warn("Token validation failed");
            // next is not invoked, so the request stops here with an empty 401 response.
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        }
    }

    private static string GetHeader(HttpRequest request, string key)
    {
        try
        {
            if(!request.Headers.TryGetValue(key, out var possibleToken))
            {
                Logger.Info("Missing token header");
                return null;
            }
            // Single throws when the header carries zero or several values, and the catch below
            // turns that into null as well.
            return possibleToken.Single();
        }
        catch
        {
            Logger.Warn("Failed to get token");
            return null;
        }
    }
}
