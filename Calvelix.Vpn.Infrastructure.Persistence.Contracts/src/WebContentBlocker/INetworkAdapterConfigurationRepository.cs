/*
 * Stores network adapter configuration records, which can be read all at once or filtered by an
 * int type. Records can be removed all at once or by adapter Guid. The interface declares Dispose
 * itself instead of deriving from IDisposable.
 */
using System.Collections.Generic;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public interface INetworkAdapterConfigurationRepository
{
    Task CleanAllNetworkAdapterConfigurations();
    Task<List<NetworkAdapterConfigurationData>> GetNetworkAdapterConfigurationsByType(int type);
    Task CleanNetworkAdapterConfigurations(List<Guid> networkAdapterIds);
    Task<List<NetworkAdapterConfigurationData>> GetNetworkAdapterConfigurations();
    Task SaveNetworkAdapterConfigurations(List<NetworkAdapterConfigurationData> networkAdapterConfigurations);

    void Dispose();
}
