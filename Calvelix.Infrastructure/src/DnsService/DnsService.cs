/*
 * Flushes the operating system's DNS cache by running "ipconfig /flushdns" through the process
 * helper, with an empty callback for its output. The returned value is compared with zero. A
 * nonzero value is logged as a failure, and FlushDns returns normally instead of throwing.
 */
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.DnsService;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Infrastructure.DnsService
{
    public sealed class DnsService : IDnsService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IProcessHelper _process;

        public DnsService(IProcessHelper process)
        {
            _process = process;
        }
        
        public async Task FlushDns()
        {
            var arguments = "/flushdns";
            var output = await _process.ExecuteAndGetStandardOutput("ipconfig", arguments, _ => { });

            // Any nonzero value, for example 1, counts as a failure and is written into the error
            // message.
            if (output != 0)
            {
                _logger.Error("Flushing Dns failed.");
                _logger.Error($"Error message: {output}");
                return;
            }

            _logger.Info("Dns was flushed successfully.");
        }
    }
}
