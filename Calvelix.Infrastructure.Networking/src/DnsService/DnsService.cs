/*
 * Resolves addresses through the system resolver and clears the operating system's DNS cache by
 * running ipconfig /flushdns through the injected process helper.
 */
using System.Net;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Infrastructure.Networking.DnsService;

public sealed class DnsService : IDnsService
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IProcessHelper _process;

    public DnsService(IProcessHelper process)
    {
        _process = process;
    }

    public async Task<IPHostEntry> GetHostEntryAsync(string address)
    {
        return await Dns.GetHostEntryAsync(address);
    }

    public async Task FlushDns()
    {
        // Waits up to 1000 ms for the command; error output goes to a callback that ignores it.
        int exitCode = await _process.StartWithResponse("ipconfig",
            "/flushdns",
            errorCallback: s => { },
            timeoutInMs: 1000);
    }
}
