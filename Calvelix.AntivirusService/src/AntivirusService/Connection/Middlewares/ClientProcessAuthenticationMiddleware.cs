/*
 * Gates each request on two headers, a public key and a token, which the authentication service
 * validates. Requests that pass continue down the pipeline. Requests that fail stop here with a
 * 401 status.
 */
using Microsoft.AspNetCore.Http;
using NLog;
using Calvelix.Communication.Internal.Server.Authentication;

namespace Calvelix.AntivirusService.Connection.Middlewares;

public class ClientProcessAuthenticationMiddleware : IMiddleware
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IAuthenticationService _authenticationService;

    public ClientProcessAuthenticationMiddleware(IAuthenticationService authenticationService)
    {
        _authenticationService = authenticationService;
    }

    public async Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        _logger.Info("Validating connection");
        var publicKey = GetHeader(context.Request, "connection-publickey");
        var token = GetHeader(context.Request, "connection-token");

        // Missing or unreadable headers arrive here as null, and the authentication service
        // decides how null values are treated.
        var isAuthorized = _authenticationService.ValidateConnection(publicKey, token);
        if (isAuthorized)
        {
            _logger.Info("Token validation successful");
            await next(context);
            return;
        }

        _logger.Warn("Token validation failed");
        // next is never called on failure, so the rest of the pipeline does not run for this
        // request.
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
    }

    private static string? GetHeader(HttpRequest request, string headerName)
    {
        try
        {
            if (!request.Headers.TryGetValue(headerName, out var value))
            {
                _logger.Info("Missing token header");
                return null;
            }

            // Single throws when the header carries zero or several values. The catch turns that
            // into null, so a repeated header is treated like a missing one. The log messages say
            // token for either header.
            return value.Single()!;
        }
        catch
        {
            _logger.Warn("Failed to get token");
            return null;
        }
    }
}
