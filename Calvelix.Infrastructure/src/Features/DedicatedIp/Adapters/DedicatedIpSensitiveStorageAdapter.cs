/*
 * Adapts the dedicated IP sensitive storage client to the domain ISensitiveDataStorage interface.
 * Reads convert the service contract model into the domain model. Writes convert domain key pairs
 * and credentials into service contract types through DipSensitiveDataMapper. The remaining calls
 * pass their arguments straight through.
 */
namespace Calvelix.Infrastructure.Features.DedicatedIp.Adapters
{
    using System;
    using global::System.Threading.Tasks;
    using Domain.DedicatedIp;
    using Domain.Settings;
    using Domain.Settings.Interfaces;
    using Utilities;
    using static Mappers.DipSensitiveDataMapper;

    public class DedicatedIpSensitiveStorageAdapter : ISensitiveDataStorage
    {
        private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly Clients.IDedicatedIpSensitiveStorageClient _sensitiveStorageClient;

        public DedicatedIpSensitiveStorageAdapter(Clients.IDedicatedIpSensitiveStorageClient sensitiveStorageClient)
        {
            _sensitiveStorageClient = sensitiveStorageClient;
        }

        public async Task<DedicatedIpSensitiveData> GetDedicatedData(string userId)
        {
            // Map converts the value only when the Result succeeded. GetValueOrDefault then yields
            // null when the call failed or the service returned no data, so callers must expect
            // null despite the non-nullable return type.
            return (await _sensitiveStorageClient.GetDedicatedData(userId))
                .Map(MapToDedicatedIpSensitiveData).GetValueOrDefault();
        }

        public async Task<DedicatedIpSensitiveData> GetDedicatedData(int id)
        {
            return (await _sensitiveStorageClient.GetDedicatedData(id))
               .Map(MapToDedicatedIpSensitiveData).GetValueOrDefault();
        }

        public async Task<FluentResults.Result<int>> InsertDedicatedIpData(string userId, string token, bool isAnonymous, DateTime expirationDate)
        {
            // The Result is returned unchanged, so insert failures reach the caller.
            return await _sensitiveStorageClient.InsertDedicatedIpData(userId, token, isAnonymous, expirationDate);
        }

        public async Task UpdateWireGuardKeyPair(int id, Domain.Wireguard.KeyPair keyPair)
        {
            await _sensitiveStorageClient.UpdateWireGuardKeyPair(id, keyPair.MapWireguardKeyPair());
        }

        public async Task UpdateOpenVpnCredentials(int id, ServiceCredentials serviceCredentials)
        {
            await _sensitiveStorageClient.UpdateOpenVpnCredentials(id, serviceCredentials.MapOpenVpnCredentials());
        }

        public async Task UpdateExpirationDate(int id, DateTime expirationDate)
        {
            await _sensitiveStorageClient.UpdateExpirationDate(id, expirationDate);
        }

        public async Task UpdateIsAnonymous(int id, bool isAnonymous)
        {
            await _sensitiveStorageClient.UpdateIsAnonymous(id, isAnonymous);
        }

        public void DeleteDedicatedIpData(int id)
        {
            try
            {
                _sensitiveStorageClient.DeleteDedicatedIpData(id);
            }
            catch (Exception ex)
            {
                // Exceptions caught here are logged and not rethrown.
                _logger.Error(ex, "Failed to delete dedicated IP data.");
            }
        }

        private static DedicatedIpSensitiveData? MapToDedicatedIpSensitiveData(ServiceContracts.DedicatedIp.Models.DedicatedIpSensitiveData? arguments)
        {
            // A null service model is returned as null instead of being passed to the mapper's Map
            // extension.
            if (arguments == null)
            {
                return null;
            }

            return arguments.Map();
        }
    }
}
