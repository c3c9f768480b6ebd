/*
 * Reads and edits the trusted app list through the TrustedAppHub of the antivirus hub connection.
 * The single-item add and remove methods reuse the array-based hub methods by building a
 * one-element array.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class TrustedAppClient : ITrustedAppClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public TrustedAppClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<List<TrustedApp>>> GetTrustedApps()
    {
        // The ?? applies to the awaited Result itself, so only a null Result is replaced. It is
        // replaced by an empty list, which converts implicitly into a successful Result.
        return await _antivirusConnection.TrustedAppHub.Get(h => h.GetTrustedApps()) ?? new List<TrustedApp>();
    }

    public async Task<Result<long>> GetTrustedAppCount()
    {
        return await _antivirusConnection.TrustedAppHub.Get(h => h.GetTrustedAppCount());
    }

    /// <summary>
    /// Delegates to AddTrustedApps rather than calling the hub directly, so single and bulk adds
    /// share one hub method.
    /// </summary>
    public Task<Result> AddTrustedApp(TrustedApp trustedApp)
    {
        return AddTrustedApps(new[] { trustedApp });
    }

    public Task<Result> AddTrustedApps(TrustedApp[] trustedApps)
    {
        return _antivirusConnection.TrustedAppHub.Invoke(h => h.AddTrustedApps(trustedApps));
    }

    public Task<Result> RemoveTrustedApps(int[] trustedAppIds)
    {
        return _antivirusConnection.TrustedAppHub.Invoke(h => h.RemoveTrustedApps(trustedAppIds));
    }

    public Task<Result> RemoveTrustedApp(int trustedAppId)
    {
        return _antivirusConnection.TrustedAppHub.Invoke(h => h.RemoveTrustedApps(new[] { trustedAppId }));
    }
}
