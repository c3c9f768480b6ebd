/*
 * Asynchronous contract for the stored list of network adapters with IPv6 data: read it, update it
 * with a supplied list, or clear all entries; disposable through IDisposable.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

public interface INetworkAdapterWithIpv6Repository : IDisposable
{
    Task<List<NetworkAdapterWithIpv6Data>> GetNetworkAdapterConfigurations();
    Task UpdateNetworkAdapterConfigurations(List<NetworkAdapterWithIpv6Data> networkAdapterConfigurations);
    Task CleanAllNetworkAdapterConfigurations();
}
