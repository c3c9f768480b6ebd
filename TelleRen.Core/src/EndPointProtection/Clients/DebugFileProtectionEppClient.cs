using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Used in debug builds in place of FileProtectionEppClient: it protects nothing, so that the
/// build output can still be overwritten, while listing and unprotecting reach the engine as usual.
/// </summary>
public class DebugFileProtectionEppClient : IFileProtectionClient
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly FileProtectionEppClient _client;

    public DebugFileProtectionEppClient(Connection.IConnectedClientProvider connectedClientProvider)
    {
        _client = new FileProtectionEppClient(connectedClientProvider);
    }

    public Task<List<string>> GetProtectedPaths()
    {
        return _client.GetProtectedPaths();
    }

    public Task UnprotectPath(string path)
    {
        return _client.UnprotectPath(path);
    }

    public Task ProtectPath(string path)
    {
        _logger.Warn($"Debug build: {path} is not protected from modification");
        return Task.CompletedTask;
    }
}
