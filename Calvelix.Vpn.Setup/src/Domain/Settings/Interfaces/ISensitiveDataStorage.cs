/*
 * Asynchronous storage contract for DedicatedIpSensitiveData records, readable by user id string
 * or by integer id. InsertDedicatedIpData returns an int, and the update and delete members
 * address records by an int id.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Domain.Settings.Interfaces
{
    public interface ISensitiveDataStorage
    {
        Task<DedicatedIpSensitiveData> GetDedicatedData(string userId);

        Task<DedicatedIpSensitiveData> GetDedicatedData(int id);

        Task<int> InsertDedicatedIpData(string userId, string token, bool isAnonymous, DateTime expirationDate);

        Task UpdateWireGuardKeyPair(int id, KeyPair keyPair = null);

        Task UpdateOpenVpnCredentials(int id, ServiceCredentials serviceCredentials = null);

        Task UpdateExpirationDate(int id, DateTime expirationDate);

        Task UpdateIsAnonymous(int id, bool isAnonymous);

        /// <summary>
        /// This is the only synchronous member, so callers get no Task to await or observe.
        /// </summary>
        void DeleteDedicatedIpData(int id);
    }
}
