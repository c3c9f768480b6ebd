namespace Calvelix.Communication.Internal.Server.SignalR.Contracts;

/// <summary>
/// IsPublic opens a hub, or one of its methods, to clients that have only anonymous rights.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public class SignalRHubAttribute : Attribute
{
    public bool IsPublic { get; set; }
}
