using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using NLog;
using Calvelix.Communication.Internal.Server.Authentication;
using Calvelix.Communication.Internal.Server.Authorization;
using Calvelix.Communication.Internal.Server.SignalR.Extensions;
using Calvelix.Communication.Internal.Server.SignalR.Models;

namespace Calvelix.Communication.Internal.Server.SignalR.Executers;

/// <summary>
/// Resolves the logical hub, binds the JSON arguments to the parameters of its method, checks
/// that the calling client may call that method and calls it.
/// </summary>
public class HubMethodExecuter : IHubMethodExecuter
{
    private const string PublicKeyHeader = "connection-publickey";
    private const string TokenHeader = "connection-token";

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IServiceProvider _serviceProvider;
    private readonly HubRegistrar _hubRegistrar;
    private readonly IAuthenticationService _authenticationService;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly JsonSerializerOptions _serializerOptions;

    public HubMethodExecuter(
        IServiceProvider serviceProvider,
        HubRegistrar hubRegistrar,
        IAuthenticationService authenticationService,
        IHttpContextAccessor httpContextAccessor,
        IOptions<JsonHubProtocolOptions> protocolOptions)
    {
        _serviceProvider = serviceProvider;
        _hubRegistrar = hubRegistrar;
        _authenticationService = authenticationService;
        _httpContextAccessor = httpContextAccessor;
        // The arguments were written by the client's JSON hub protocol, so they are read with the
        // same settings.
        _serializerOptions = protocolOptions.Value.PayloadSerializerOptions;
    }

    public async Task Invoke(InvocationPayload payload)
    {
        await InvokeWithReturn(payload);
    }

    public async Task<object?> InvokeWithReturn(InvocationPayload payload)
    {
        var hubType = _hubRegistrar.GetHubType(payload.HubName)
            ?? throw new HubException($"Hub {payload.HubName} is not registered");

        var arguments = payload.Arguments ?? [];
        var method = hubType
            .GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == payload.MethodName && m.GetParameters().Length == arguments.Length)
            ?? throw new HubException($"Hub {payload.HubName} has no method {payload.MethodName} taking {arguments.Length} arguments");

        Authorize(hubType, method);

        var hub = _serviceProvider.GetRequiredService(hubType);
        var result = method.Invoke(hub, BindingFlags.DoNotWrapExceptions, null, BindArguments(method, arguments), null);

        if (result is not Task task)
            return result;

        await task;

        // A method declared as Task has no result, whatever the runtime type of its task.
        return method.ReturnType.IsGenericType
            ? method.ReturnType.GetProperty(nameof(Task<object>.Result))!.GetValue(task)
            : null;
    }

    /// <summary>
    /// The calling client is the one whose key and token headers came with its connection; its
    /// rights decide per method, given the attributes of the method and of its hub.
    /// </summary>
    private void Authorize(Type hubType, MethodInfo method)
    {
        var headers = _httpContextAccessor.HttpContext?.Request.Headers;
        string? publicKey = headers?[PublicKeyHeader];
        string? token = headers?[TokenHeader];

        var methodDescriptor = new MethodDescriptor(
            method.Name,
            method.GetCustomAttributes().Concat(hubType.GetCustomAttributes()).ToArray());

        var isAuthorized = _authenticationService.ValidateConnection(publicKey, token)
                           && _authenticationService.GetAuthenticationContext(publicKey!)!.IsAuthorized(methodDescriptor);

        if (!isAuthorized)
        {
            _logger.Warn($"Unauthorized to execute {hubType.Name}.{method.Name}");
            throw new HubException("Unauthorized");
        }
    }

    private object?[] BindArguments(MethodInfo method, object?[] arguments)
    {
        var parameters = method.GetParameters();

        return arguments
            .Select((argument, i) => argument is JsonElement element
                ? element.Deserialize(parameters[i].ParameterType, _serializerOptions)
                : argument)
            .ToArray();
    }
}
