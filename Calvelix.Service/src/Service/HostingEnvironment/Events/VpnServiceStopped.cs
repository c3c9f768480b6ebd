namespace Calvelix.ServiceContracts;

/// <summary>
/// Published by CalvelixService when the service stops, before the container is disposed; carries
/// no data.
/// </summary>
public record VpnServiceStopped : IEvent;
