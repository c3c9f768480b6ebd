using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Wireguard;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;
using DomainDedicatedIpSensitiveData = Calvelix.Domain.DedicatedIp.DedicatedIpSensitiveData;
using ServiceCredentials = Calvelix.ServiceContracts.VPN.OpenVPN.Models.ServiceCredentials;
using ServiceDedicatedIpSensitiveData = Calvelix.ServiceContracts.DedicatedIp.Models.DedicatedIpSensitiveData;
using ServiceOpenVpnCredentials = Calvelix.Domain.Settings.ServiceCredentials;

namespace Calvelix.Infrastructure.Features.DedicatedIp.Mappers
{
    /// <summary>
    /// Provides mapping methods between domain and service representations of dedicated IP sensitive data.
    /// </summary>
    public static class DipSensitiveDataMapper
    {
        /// <summary>
        /// Maps a service <see cref="ServiceDedicatedIpSensitiveData"/> to a domain <see cref="DomainDedicatedIpSensitiveData"/>.
        /// </summary>
        /// <param name="serviceDipData">The service dedicated IP sensitive data to map.</param>
        /// <returns>The mapped domain dedicated IP sensitive data.</returns>
        public static DomainDedicatedIpSensitiveData Map(this ServiceDedicatedIpSensitiveData serviceDipData)
        {
            // Both Map directions copy the same seven fields, so a field added to either type must
            // be added in both.
            return new DomainDedicatedIpSensitiveData
            {
                ExpirationDate = serviceDipData.ExpirationDate,
                Id = serviceDipData.Id,
                IsAnonymous = serviceDipData.IsAnonymous,
                Token = serviceDipData.Token,
                UserId = serviceDipData.UserId,
                OpenVpnCredentials = MapOpenVpnCredentials(serviceDipData.OpenVpnCredentials),
                WireGuardKeyPair = MapWireguardKeyPair(serviceDipData.WireGuardKeyPair),
            };
        }

        /// <summary>
        /// Maps a domain <see cref="DomainDedicatedIpSensitiveData"/> to a service <see cref="ServiceDedicatedIpSensitiveData"/>.
        /// </summary>
        /// <param name="serviceDipData">The domain dedicated IP sensitive data to map.</param>
        /// <returns>The mapped service dedicated IP sensitive data.</returns>
        public static ServiceDedicatedIpSensitiveData Map(this DomainDedicatedIpSensitiveData serviceDipData)
        {
            // Overload resolution picks the domain-to-service credential and key helpers from the
            // argument's declared type.
            return new ServiceDedicatedIpSensitiveData
            {
                ExpirationDate = serviceDipData.ExpirationDate,
                Id = serviceDipData.Id,
                IsAnonymous = serviceDipData.IsAnonymous,
                Token = serviceDipData.Token,
                UserId = serviceDipData.UserId,
                OpenVpnCredentials = MapOpenVpnCredentials(serviceDipData.OpenVpnCredentials),
                WireGuardKeyPair = MapWireguardKeyPair(serviceDipData.WireGuardKeyPair),
            };
        }

        /// <summary>
        /// Maps a service <see cref="ServiceCredentials"/> to a domain <see cref="ServiceOpenVpnCredentials"/>.
        /// </summary>
        /// <param name="serviceCredentials">The service OpenVPN credentials to map.</param>
        /// <returns>The mapped domain OpenVPN credentials.</returns>
        public static ServiceOpenVpnCredentials? MapOpenVpnCredentials(this ServiceCredentials? serviceCredentials)
        {
            // A null input maps to null, so absent credentials stay absent after mapping.
            if (serviceCredentials == null)
            {
                return null;
            }

            // Despite its alias, ServiceOpenVpnCredentials is the domain type, while
            // ServiceCredentials is the service contract type.
            return new ServiceOpenVpnCredentials(serviceCredentials.Username, serviceCredentials.Password);
        }

        /// <summary>
        /// Maps a domain <see cref="ServiceOpenVpnCredentials"/> to a service <see cref="ServiceCredentials"/>.
        /// </summary>
        /// <param name="serviceCredentials">The domain OpenVPN credentials to map.</param>
        /// <returns>The mapped service OpenVPN credentials.</returns>
        public static ServiceCredentials MapOpenVpnCredentials(this ServiceOpenVpnCredentials serviceCredentials)
        {
            // As in the reverse overload, a null input maps to null.
            if (serviceCredentials == null)
            {
                return null!;
            }

            return new ServiceCredentials
            {
                Username = serviceCredentials.Username,
                Password = serviceCredentials.Password,
            };
        }

        /// <summary>
        /// Maps a domain <see cref="KeyPair"/> to a service <see cref="Keypair"/>.
        /// </summary>
        /// <param name="keypair">The domain keypair to map.</param>
        /// <returns>The mapped service keypair.</returns>
        public static Keypair MapWireguardKeyPair(this KeyPair keypair)
        {
            // A null keypair maps to null. The field names differ between the
            // types: Private and Public against PrivateKey and PublicKey.
            if (keypair == null)
            {
                return null!;
            }

            return new Keypair
            {
                Private = keypair.PrivateKey,
                Public = keypair.PublicKey,
            };
        }

        /// <summary>
        /// Maps a service <see cref="Keypair"/> to a domain <see cref="KeyPair"/>.
        /// </summary>
        /// <param name="keypair">The service keypair to map.</param>
        /// <returns>The mapped domain keypair.</returns>
        public static KeyPair? MapWireguardKeyPair(this Keypair? keypair)
        {
            if (keypair == null)
            {
                return null;
            }

            // The KeyPair constructor takes the public key first, matching new KeyPair(publicKey,
            // privateKey) in DedicatedIpService.
            return new KeyPair(keypair.Public, keypair.Private);
        }
    }
}
