namespace Calvelix.Application.ServerIncident.Events;

/// <summary>
/// The server incident status message changed; empty when there is no incident.
/// </summary>
public record ServerIncidentStatusChanged(string StatusMessage);
