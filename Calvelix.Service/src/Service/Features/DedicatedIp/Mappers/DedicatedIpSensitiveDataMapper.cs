/*
 * Converts dedicated IP sensitive data between the service-contract model and the persistence
 * model in both directions, as extension methods. The two MapDedicatedIpData overloads copy the
 * plain fields and hand the nested OpenVPN credentials and WireGuard key pair to the smaller
 * mappers below. Those mappers are overloaded by source type, so the same method name works either
 * way.
 */
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.OpenVpn;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;
using ContractsDedicatedIpSensitiveData = Calvelix.ServiceContracts.DedicatedIp.Models.DedicatedIpSensitiveData;
using PersistenceDedicatedIpSensitiveData = Calvelix.Vpn.Infrastructure.Persistence.Contracts.DedicatedIp.DedicatedIpSensitiveData;

namespace Calvelix.Service.Features.DedicatedIp.Mappers;

public static class DedicatedIpSensitiveDataMapper
{
  /// <summary>
  /// A null input yields null, and a null nested credentials or key pair stays null through the
  /// null-conditional calls instead of throwing.
  /// </summary>
  public static ContractsDedicatedIpSensitiveData? MapDedicatedIpData(this PersistenceDedicatedIpSensitiveData? dipData)
  {
    if (dipData is null)
    {
      return null;
    }

    return new ContractsDedicatedIpSensitiveData
    {
      Id = dipData.Id,
      OpenVpnCredentials = dipData.OpenVpnCredentials?.MapOpenVpnCredentials(),
      Token = dipData.Token,
      ExpirationDate = dipData.ExpirationDate,
      IsAnonymous = dipData.IsAnonymous,
      UserId = dipData.UserId,
      WireGuardKeyPair = dipData.WireGuardKeyPair?.MapWireguardKeyPair()
    };
  }

  public static PersistenceDedicatedIpSensitiveData? MapDedicatedIpData(this ContractsDedicatedIpSensitiveData? dipData)
  {
    if (dipData is null)
    {
      return null;
    }

    // Same copy in the reverse direction with Id taken over unchanged, so a round trip through
    // both overloads gives back the same field values.
    return new PersistenceDedicatedIpSensitiveData
    {
      Id = dipData.Id,
      OpenVpnCredentials = dipData.OpenVpnCredentials?.MapOpenVpnCredentials(),
      Token = dipData.Token,
      ExpirationDate = dipData.ExpirationDate,
      IsAnonymous = dipData.IsAnonymous,
      UserId = dipData.UserId,
      WireGuardKeyPair = dipData.WireGuardKeyPair?.MapWireguardKeyPair()
    };
  }

  public static OpenVpnConfigData MapOpenVpnCredentials(this ServiceCredentials openVpnServiceCredentials)
  {
    return new OpenVpnConfigData
    {
      Username = openVpnServiceCredentials.Username,
      Password = openVpnServiceCredentials.Password
    };
  }

  /// <summary>
  /// Renames fields: Public and Private on the contract key pair become PublicKey and PrivateKey in
  /// storage.
  /// </summary>
  public static WireGuardDedicatedIpKeysData MapWireguardKeyPair(this Keypair wireguardKeyPair)
  {
    return new WireGuardDedicatedIpKeysData
    {
      PublicKey = wireguardKeyPair.Public,
      PrivateKey = wireguardKeyPair.Private
    };
  }

  public static ServiceCredentials MapOpenVpnCredentials(this OpenVpnConfigData openVpnServiceCredentials)
  {
    return new ServiceCredentials
    {
      Username = openVpnServiceCredentials.Username,
      Password = openVpnServiceCredentials.Password
    };
  }

  public static Keypair MapWireguardKeyPair(this WireGuardDedicatedIpKeysData wireguardKeyPair)
  {
    return new Keypair
    {
      Public = wireguardKeyPair.PublicKey,
      Private = wireguardKeyPair.PrivateKey
    };
  }
}
