namespace Calvelix.Communication.Internal.Server.SignalR.Options;

/// <summary>
/// Bound from the "SignalRConnectionOptions" section.
/// </summary>
public class ConnectionOptions
{
    public TimeSpan ClientConnectionTimeout { get; set; }
}
