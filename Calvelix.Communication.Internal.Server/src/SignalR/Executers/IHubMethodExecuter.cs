using Calvelix.Communication.Internal.Server.SignalR.Models;

namespace Calvelix.Communication.Internal.Server.SignalR.Executers;

/// <summary>
/// Calls a method of a logical hub, found by the name the hub was added under.
/// </summary>
public interface IHubMethodExecuter
{
    Task Invoke(InvocationPayload payload);

    Task<object?> InvokeWithReturn(InvocationPayload payload);
}
