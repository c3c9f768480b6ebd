/*
 * Declares async update and forced-update calls and a lookup of the last update date, which may be
 * null.
 */
namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IUpdateClient
    {
        Task<DateTime?> GetLastUpdateDate();
        Task Update();

        Task UpdateForce();
    }
}
