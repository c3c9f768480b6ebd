/*
 * Controls network protection: start, stop, a timed pause and startup behaviour, plus a list of
 * denied addresses handled as strings; Start also returns a bool.
 */
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface INetProtectionClient
{
    Task<Result<NetProtectionStatus>> GetStatus();
    Task<Result<bool>> IsInitialized();
    Task<Result<bool>> Start();
    Task<Result> ConfigureStartup(bool shouldStartOnStartup);
    Task<Result> Stop();
    Task<Result> Pause(TimeSpan pauseTime);
    Task<Result> AddDeniedAddress(string address);
    Task<Result> RemoveDeniedAddress(string address);
    Task<Result<List<string>>> GetDeniedAddresses();
}
