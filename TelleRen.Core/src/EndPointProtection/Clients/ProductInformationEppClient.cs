/*
 * Reads version numbers and release dates of the protection product, its engine and the VDF
 * through one connected client requested at construction. Each getter is a single Get over one
 * property of the product information service, and nothing is cached in this class, so every call
 * asks the client again.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public class ProductInformationEppClient : IProductInformationClient
{
    private readonly ConnectedClient<IProductInformation> _client;

    public ProductInformationEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForProductInformation();
    }

    public async Task<Version> GetEppVersion()
    {
        return await _client.Get(c => c.EppVersion);
    }

    public async Task<Version> GetEngineVersion()
    {
        return await _client.Get(c => c.EngineVersion);
    }

    public async Task<Version> GetVdfVersion()
    {
        return await _client.Get(c => c.VdfVersion);
    }

    public async Task<DateTime> GetVdfReleaseDate()
    {
        return await _client.Get(c => c.VdfReleaseDate);
    }

    public async Task<DateTime> GetEngineReleaseDate()
    {
        return await _client.Get(c => c.EngineReleaseDate);
    }
}
