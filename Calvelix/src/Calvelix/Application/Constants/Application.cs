using Calvelix.Communication.Internal.Client.Authentication;

namespace Calvelix.Application.Constants;

/// <summary>
/// How the app reaches the local VPN service.
/// </summary>
public static class Application
{
    /// <summary>
    /// The address of the service's application hub (Calvelix.Service maps it at
    /// /calvelixapplication on this machine's port 34616).
    /// </summary>
    public const string ApplicationHubUrl = "http://localhost:34616/calvelixapplication";

    /// <summary>
    /// The pipe on which the VPN service authenticates the app's connection.
    /// </summary>
    public const string NamedPipeAuthenticationPipeName = AuthConstants.VpnPipeName;
}
