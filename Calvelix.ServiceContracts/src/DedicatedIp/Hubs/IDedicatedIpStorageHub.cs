/*
 * Declares client-to-server invoke calls for storing dedicated IP records. Records can be looked
 * up by user id or by integer id, inserted with a call that returns an int, updated field by
 * field, deleted, and migrated in bulk from a list with a bool result. The update, delete and id
 * lookup calls all take an int id, the same type that the insert call returns.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.DedicatedIp.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.ServiceContracts.DedicatedIp.Hubs;

public interface IDedicatedIpStorageHub
{
  /// <summary>
  /// Both lookups return a nullable result, so callers must handle null.
  /// </summary>
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<DedicatedIpSensitiveData?> GetDedicatedDataByUserId(string userId);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<DedicatedIpSensitiveData?> GetDedicatedDataById(int id);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<int> InsertDedicatedIpData(string userId, string token, bool isAnonymous, DateTime expirationDate);

  /// <summary>
  /// The key pair parameter defaults to null, so the call can be made with only the id. The
  /// credentials update below works the same way.
  /// </summary>
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdateWireGuardKeyPair(int id, Keypair? keyPair = null);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdateOpenVpnCredentials(int id, ServiceCredentials? serviceCredentials = null);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdateExpirationDate(int id, DateTime expirationDate);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdateIsAnonymous(int id, bool isAnonymous);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task DeleteDedicatedIpData(int id);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<bool> MigrateOldDipData(List<DedicatedIpSensitiveData> oldDipData);
}
