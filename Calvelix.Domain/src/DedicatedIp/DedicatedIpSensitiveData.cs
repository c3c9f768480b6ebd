/*
 * Mutable record of a user's dedicated IP token, expiry and flags, together with the WireGuard key
 * pair and OpenVPN credentials tied to it. The parameterless constructor allows building it by
 * setting properties.
 */
using System;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Domain.DedicatedIp
{
    public class DedicatedIpSensitiveData
    {
        public DedicatedIpSensitiveData()
        {
        }

        public DedicatedIpSensitiveData(string userId, string token)
        {
            UserId = userId;
            Token = token;
        }

        public int Id { get; set; }

        public string UserId { get; set; }

        public string Token { get; set; }

        public DateTime ExpirationDate { get; set; }

        public bool IsAnonymous { get; set; }

        public KeyPair WireGuardKeyPair { get; set; }

        public ServiceCredentials OpenVpnCredentials { get; set; }

        public bool IsMigrated { get; set; }

        /// <summary>
        /// A whitespace-only token counts as missing.
        /// </summary>
        public bool HasToken => !string.IsNullOrWhiteSpace(Token);

        public bool HasWireGuardKeyPair => WireGuardKeyPair is not null;

        /// <summary>
        /// A credentials value equal to the default of ServiceCredentials counts as absent.
        /// </summary>
        public bool HasOpenVpnCredentials => OpenVpnCredentials != default(ServiceCredentials);

        /// <summary>
        /// Expiry, anonymity and migration play no part in this check.
        /// </summary>
        public bool HasAllRequiredData => HasToken && HasWireGuardKeyPair && HasOpenVpnCredentials;
    }
}
