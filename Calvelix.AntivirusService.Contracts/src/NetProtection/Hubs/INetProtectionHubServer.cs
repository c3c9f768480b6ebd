/*
 * Asynchronous contract for a protection feature covering status, initialization check, start,
 * stop, timed pause, startup behaviour and a list of denied addresses.
 */
using Calvelix.AntivirusService.Contracts.NetProtection.Models;

namespace Calvelix.AntivirusService.Contracts.NetProtection.Hubs;

public interface INetProtectionHubServer {
    Task<NetProtectionStatus> GetStatus();

    Task<bool> IsInitialized();
    /// <summary>
    /// Start returns a bool, while Stop and Pause return no value, so only Start gives the caller a
    /// result to check.
    /// </summary>
    Task<bool> Start();
    Task Stop();
    Task Pause(TimeSpan pauseTime);

    Task ConfigureStartup(bool shouldStartOnStartup);

    Task AddDeniedAddress(string address);
    Task RemoveDeniedAddress(string address);
    Task<List<string>> GetDeniedAddresses();
}
