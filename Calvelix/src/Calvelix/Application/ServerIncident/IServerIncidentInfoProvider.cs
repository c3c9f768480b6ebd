/*
 * Supplies a status message describing a server incident.
 */
namespace Calvelix.Application.ServerIncident;

public interface IServerIncidentInfoProvider
{
    string StatusMessage { get; }
}
