using System.Collections.Generic;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.NetProtection;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.NetProtection;

/// <summary>
/// Passes straight to the engine configuration; no checks, trimming or duplicate handling happen
/// here.
/// </summary>
public class DeniedAddressesConfigurator : IDeniedAddressesConfigurator
{
    private readonly INetProtectionConfigurationClient _configurationClient;

    public DeniedAddressesConfigurator(INetProtectionConfigurationClient configurationClient)
    {
        _configurationClient = configurationClient;
    }

    public Task AddDeniedAddress(string domain) => _configurationClient.AddDeniedAddress(domain);

    public Task RemoveDeniedAddress(string domain) => _configurationClient.RemoveDeniedAddress(domain);

    /// <summary>
    /// Maps to the engine's singular-named list call.
    /// </summary>
    public Task<List<string>> GetDeniedAddresses() => _configurationClient.GetDeniedAddress();
}
