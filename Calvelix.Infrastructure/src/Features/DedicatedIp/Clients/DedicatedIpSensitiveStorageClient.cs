/*
 * Forwards dedicated IP sensitive data operations to the service through the
 * DedicatedIpSensitiveStorageHub of the VPN hub connection, using service contract types. Calls
 * that produce a value, including the insert and the migration, use the hub's Get and return its
 * Result. Updates and deletion use Invoke and return nothing to their callers.
 */
namespace Calvelix.Infrastructure.Features.DedicatedIp.Clients
{
    using System;
    using global::System.Collections.Generic;
    using global::System.Threading.Tasks;
    using Infrastructure.ApplicationCommunication;
    using ServiceContracts.DedicatedIp.Models;
    using ServiceContracts.VPN.OpenVPN.Models;
    using ServiceContracts.VPN.Wireguard;

    public class DedicatedIpSensitiveStorageClient : IDedicatedIpSensitiveStorageClient
    {
        private readonly IVpnHubConnection _vpnHubConnection;

        public DedicatedIpSensitiveStorageClient(IVpnHubConnection vpnHubConnection)
        {
            _vpnHubConnection = vpnHubConnection;
        }

        /// <summary>
        /// The two overloads look up the data either by user id string or by integer id, and each
        /// maps to a different hub method.
        /// </summary>
        public async Task<FluentResults.Result<DedicatedIpSensitiveData>> GetDedicatedData(string userId)
        {
            return await _vpnHubConnection.DedicatedIpSensitiveStorageHub
                .Get(h => h.GetDedicatedDataByUserId(userId));
        }

        public async Task<FluentResults.Result<DedicatedIpSensitiveData>> GetDedicatedData(int id)
        {
            return await _vpnHubConnection.DedicatedIpSensitiveStorageHub
                .Get(h => h.GetDedicatedDataById(id));
        }

        public async Task<FluentResults.Result<int>> InsertDedicatedIpData(string userId, string token, bool isAnonymous, DateTime expirationDate)
        {
            // Uses Get rather than Invoke because the hub returns an integer, which is passed back
            // to the caller inside the Result.
            return await _vpnHubConnection.DedicatedIpSensitiveStorageHub
                .Get(h => h.InsertDedicatedIpData(userId, token, isAnonymous, expirationDate));
        }

        /// <summary>
        /// The key pair defaults to null, and null is forwarded to the hub as is.
        /// </summary>
        public async Task UpdateWireGuardKeyPair(int id, Keypair? keyPair = null)
        {
            await _vpnHubConnection.DedicatedIpSensitiveStorageHub
                .Invoke(h => h.UpdateWireGuardKeyPair(id, keyPair));
        }

        public async Task UpdateOpenVpnCredentials(int id, ServiceCredentials? serviceCredentials = null)
        {
            await _vpnHubConnection.DedicatedIpSensitiveStorageHub
                .Invoke(h => h.UpdateOpenVpnCredentials(id, serviceCredentials));
        }

        public async Task UpdateExpirationDate(int id, DateTime expirationDate)
        {
            await _vpnHubConnection.DedicatedIpSensitiveStorageHub
                .Invoke(h => h.UpdateExpirationDate(id, expirationDate));
        }

        public async Task UpdateIsAnonymous(int id, bool isAnonymous)
        {
            await _vpnHubConnection.DedicatedIpSensitiveStorageHub
                .Invoke(h => h.UpdateIsAnonymous(id, isAnonymous));
        }

        public async Task DeleteDedicatedIpData(int id)
        {
            await _vpnHubConnection.DedicatedIpSensitiveStorageHub
                .Invoke(h => h.DeleteDedicatedIpData(id));
        }

        public async Task<FluentResults.Result<bool>> MigrateOldData(List<DedicatedIpSensitiveData> oldDipData)
        {
            // Sends the whole list in one hub call and returns the bool Result without inspecting
            // it.
            return await _vpnHubConnection.DedicatedIpSensitiveStorageHub
                .Get(h => h.MigrateOldDipData(oldDipData));
        }
    }
}
