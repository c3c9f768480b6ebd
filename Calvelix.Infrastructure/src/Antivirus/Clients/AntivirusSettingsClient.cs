/*
 * Wraps the settings hub of the antivirus connection, and each method forwards one call and
 * returns the hub's Result. Queries that return a value go through Get, and commands without a
 * value go through Invoke. No arguments are checked or changed here.
 */
using Calvelix.AntivirusService.Contracts.Settings.Hubs;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class AntivirusSettingsClient : IAntivirusSettingsClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public AntivirusSettingsClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    /// <summary>
    /// Read Value only after checking for success, because FluentResults throws when Value is read
    /// on a failed result.
    /// </summary>
    public async Task<Result<bool>> IsNewAntivirusService()
    {
        return await _antivirusConnection.SettingsHub.Get(h => h.IsNewAntivirusService());
    }

    public async Task<Result<DateTime?>> GetCurrentVersionFirstStartDate()
    {
        return await _antivirusConnection.SettingsHub.Get(h => h.GetCurrentVersionFirstStartDate());
    }

    public async Task<Result> SetSubscriptionExpirationDate(DateTime? expiresAt)
    {
        return await _antivirusConnection.SettingsHub.Invoke(h => h.SetSubscriptionExpirationDate(expiresAt));
    }

    public async Task<Result> ApproveRootCertificate()
    {
        return await _antivirusConnection.SettingsHub.Invoke(h => h.ApproveRootCertificate());
    }

    public async Task<Result> RejectRootCertificate()
    {
        return await _antivirusConnection.SettingsHub.Invoke(h => h.RejectRootCertificate());
    }
}
