namespace Calvelix.API.Clients;

public interface IServerStatusClient
{
    /// <summary>
    /// Returns the incident text, or an empty string when the status page does not answer with success.
    /// </summary>
    Task<string> GetIncidentInfo(CancellationToken cancellationToken);
}
