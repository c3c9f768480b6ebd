namespace Calvelix.ServiceContracts.KillSwitch;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class KillSwitchHub
{
    public const string EndpointName = HubNames.KillSwitchHub;
}
