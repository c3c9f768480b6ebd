/*
 * Maps update queries and update commands onto the UpdaterHub of the antivirus hub connection,
 * with one hub call per method and no state kept between calls.
 */
using System;
using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class UpdateClient : IUpdateClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public UpdateClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<DateTime?>> GetLastUpdateDate()
    {
        return await _antivirusConnection.UpdaterHub.Get(h => h.GetLastUpdateDate());
    }

    /// <summary>
    /// ManualUpdate calls the hub's Update, and IsUpdateRunning below calls IsUpdating, so the
    /// client names do not match the hub names.
    /// </summary>
    public async Task<Result> ManualUpdate()
    {
        return await _antivirusConnection.UpdaterHub.Invoke(h => h.Update());
    }

    public async Task<Result> SystemUpdate()
    {
        return await _antivirusConnection.UpdaterHub.Invoke(h => h.SystemUpdate());
    }

    public async Task<Result<bool>> IsUpdateRunning()
    {
        return await _antivirusConnection.UpdaterHub.Get(h => h.IsUpdating());
    }
}
