/*
 * Declares asynchronous read, update and removal operations on stored network adapter
 * configuration records, plus an explicit Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

public interface INetworkAdapterConfigurationRepository
{
    Task CleanAllNetworkAdapterConfigurations();

    /// <summary>
    /// Returns the records whose type matches the given integer.
    /// </summary>
    Task<List<NetworkAdapterConfigurationData>> GetNetworkAdapterConfigurationsByType(int type);

    Task CleanNetworkAdapterConfigurations(List<Guid> networkAdapterIds);

    Task<List<NetworkAdapterConfigurationData>> GetNetworkAdapterConfigurations();

    Task UpdateNetworkAdapterConfigurations(List<NetworkAdapterConfigurationData> networkAdapterConfigurations);

    /// <summary>
    /// The interface does not extend IDisposable, so callers must call Dispose themselves rather
    /// than through a using statement.
    /// </summary>
    void Dispose();
}
