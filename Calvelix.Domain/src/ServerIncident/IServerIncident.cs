/*
 * Declares one async call that returns the server incident status as a string.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.ServerIncident
{
    public interface IServerIncident
    {
        Task<string> GetServerIncidentStatus();
    }
}
