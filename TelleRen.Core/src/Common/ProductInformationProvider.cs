using System;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Common;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.Common;

public class ProductInformationProvider : IProductInformationProvider
{
    private readonly IProductInformationClient _client;

    public ProductInformationProvider(IProductInformationClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Pure pass-through: nothing is cached here, and each call asks the client again.
    /// </summary>
    public Task<Version> GetEppVersion() => _client.GetEppVersion();

    public Task<Version> GetEngineVersion() => _client.GetEngineVersion();

    public Task<Version> GetVdfVersion() => _client.GetVdfVersion();

    public Task<DateTime> GetEngineReleaseDate() => _client.GetEngineReleaseDate();

    public Task<DateTime> GetVdfReleaseDate() => _client.GetVdfReleaseDate();
}
