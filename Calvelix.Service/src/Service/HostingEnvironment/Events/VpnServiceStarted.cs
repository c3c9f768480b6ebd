namespace Calvelix.ServiceContracts;

/// <summary>
/// Published once by CalvelixServiceStartup after the start-up managers are resolved; carries no
/// data. The service's files take it from this namespace.
/// </summary>
public record VpnServiceStarted : IEvent;
