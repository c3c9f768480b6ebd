/*
 * Stores dedicated IP records, which are looked up either by user id or by the int id each insert
 * returns. The WireGuard key pair, OpenVPN credentials, expiration date and anonymity flag are
 * then updated one field at a time through that id.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.OpenVpn;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.DedicatedIp;

public interface IDedicatedIpSensitiveDataRepository
{
    Task<DedicatedIpSensitiveData> GetDedicatedData(string userId);
    Task<DedicatedIpSensitiveData> GetDedicatedData(int id);
    Task<int> InsertDedicatedIpData(
        string userId, 
        string token,
        bool isAnonymous, 
        DateTime expirationDate);
    Task<int> InsertDedicatedIpData(
        DedicatedIpSensitiveData data);
    Task UpdateWireGuardKeyPair(int id, WireGuardDedicatedIpKeysData keyPair);
    Task UpdateOpenVpnCredentials(
        int id, 
        OpenVpnConfigData? serviceCredentials = null);
    Task UpdateExpirationDate(int id, DateTime expirationDate);
    Task UpdateIsAnonymous(int id, bool isAnonymous);
    Task DeleteDedicatedIpData(int id);
}
