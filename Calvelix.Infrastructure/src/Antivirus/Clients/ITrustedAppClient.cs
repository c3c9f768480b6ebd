/*
 * Lists, counts, adds and removes trusted apps. Adding and removing each come in single and array
 * forms, and removal works by integer id.
 */
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface ITrustedAppClient
{
    Task<Result<List<TrustedApp>>> GetTrustedApps();
    Task<Result<long>> GetTrustedAppCount();
    Task<Result> AddTrustedApps(TrustedApp[] trustedApps);
    Task<Result> AddTrustedApp(TrustedApp trustedApp);
    Task<Result> RemoveTrustedApps(int[] trustedAppIds);
    Task<Result> RemoveTrustedApp(int trustedAppId);
}
