/*
 * Reads the last update date, which may be null, and starts manual or system updates.
 */
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IUpdateClient
{
    Task<Result<DateTime?>> GetLastUpdateDate();
    Task<Result> ManualUpdate();
    Task<Result> SystemUpdate();
    Task<Result<bool>> IsUpdateRunning();
}
