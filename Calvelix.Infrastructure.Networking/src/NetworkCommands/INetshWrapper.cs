/*
 * Contract for setting an adapter's primary, alternative or automatic DNS server by adapter name,
 * and for logging WFP filters to a file. Each call reports a FluentResults Result.
 */
using System.Net;
using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Infrastructure.Networking.NetworkCommands;

public interface INetshWrapper
{
    Task<Result> SetPrimaryDnsServer(string networkAdapterName, IPAddress dnsAddress);

    Task<Result> SetAlternativeDnsServer(string networkAdapterName, IPAddress dnsAddress);

    Task<Result> SetAutomaticDnsServer(string networkAdapterName);
    
    Task<Result> LogWfpFilters(string logFilePath);
}
