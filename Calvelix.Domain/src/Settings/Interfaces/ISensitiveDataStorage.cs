/*
 * Contract for dedicated IP sensitive records. A record is created from a user id, token,
 * anonymity flag and expiry, and that call returns an int id; the later calls use this id to
 * update WireGuard keys, OpenVPN credentials, expiry or anonymity.
 */
using FluentResults;

using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Domain.Settings.Interfaces;

public interface ISensitiveDataStorage
{
    Task<DedicatedIpSensitiveData> GetDedicatedData(string userId);
    Task<DedicatedIpSensitiveData> GetDedicatedData(int id);
    /// <summary>
    /// A failed insert comes back as a failed FluentResults Result rather than an id.
    /// </summary>
    Task<Result<int>> InsertDedicatedIpData(string userId, string token, bool isAnonymous, DateTime expirationDate);
    Task UpdateWireGuardKeyPair(int id, KeyPair keyPair);
    Task UpdateOpenVpnCredentials(int id, ServiceCredentials serviceCredentials);
    Task UpdateExpirationDate(int id, DateTime expirationDate);
    Task UpdateIsAnonymous(int id, bool isAnonymous);
    /// <summary>
    /// This is the only synchronous member, so callers cannot await its completion.
    /// </summary>
    void DeleteDedicatedIpData(int id);
}
