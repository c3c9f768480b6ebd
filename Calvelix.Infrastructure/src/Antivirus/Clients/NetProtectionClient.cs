/*
 * Controls network protection through the network protection hub: status and initialization
 * queries, start, stop, pause, startup configuration and a list of denied addresses. Each method
 * makes exactly one hub call and awaits its Result without further processing.
 */
using Calvelix.AntivirusService.Contracts.NetProtection.Hubs;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class NetProtectionClient : INetProtectionClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public NetProtectionClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<NetProtectionStatus>> GetStatus()
    {
        return await _antivirusConnection.NetProtectionHub.Get(h => h.GetStatus());
    }

    public async Task<Result<bool>> IsInitialized()
    {
        return await _antivirusConnection.NetProtectionHub.Get(h => h.IsInitialized());
    }

    /// <summary>
    /// Start goes through Get and returns a bool inside the Result. Stop, by contrast, uses Invoke
    /// and returns only success or failure.
    /// </summary>
    public async Task<Result<bool>> Start()
    {
        return await _antivirusConnection.NetProtectionHub.Get(h => h.Start());
    }

    public async Task<Result> ConfigureStartup(bool shouldStartOnStartup)
    {
        return await _antivirusConnection.NetProtectionHub.Invoke(h => h.ConfigureStartup(shouldStartOnStartup));
    }

    public async Task<Result> Stop()
    {
        return await _antivirusConnection.NetProtectionHub.Invoke(h => h.Stop());
    }

    /// <summary>
    /// The pause duration is forwarded as is, and zero or negative spans are not rejected here.
    /// </summary>
    public async Task<Result> Pause(TimeSpan pauseTime)
    {
        return await _antivirusConnection.NetProtectionHub.Invoke(h => h.Pause(pauseTime));
    }

    /// <summary>
    /// Addresses are passed as raw strings, with no trimming or format check before they reach the
    /// hub.
    /// </summary>
    public async Task<Result> AddDeniedAddress(string address)
    {
        return await _antivirusConnection.NetProtectionHub.Invoke(h => h.AddDeniedAddress(address));
    }

    public async Task<Result> RemoveDeniedAddress(string address)
    {
        return await _antivirusConnection.NetProtectionHub.Invoke(h => h.RemoveDeniedAddress(address));
    }
    
    public async Task<Result<List<string>>> GetDeniedAddresses()
    {
        return await _antivirusConnection.NetProtectionHub.Get(h => h.GetDeniedAddresses());
    }
}
