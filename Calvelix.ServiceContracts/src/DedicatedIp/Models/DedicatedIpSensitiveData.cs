/*
 * Holds a dedicated IP's id, owner, token and expiry, plus optional WireGuard and OpenVPN
 * credentials, with computed flags reporting which of these are present.
 */
using System;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.ServiceContracts.DedicatedIp.Models;

public record DedicatedIpSensitiveData
{
    public required int Id { get; init; }

    public required string UserId { get; init; }

    public required string Token { get; init; }

    public DateTime ExpirationDate { get; init; }

    public bool IsAnonymous { get; init; }

    public Keypair? WireGuardKeyPair { get; init; }

    public ServiceCredentials? OpenVpnCredentials { get; init; }

    /// <summary>
    /// A token that is null, empty or only whitespace counts as absent.
    /// </summary>
    public bool HasToken => !string.IsNullOrWhiteSpace(Token);

    public bool HasWireGuardKeyPair => WireGuardKeyPair != null;

    public bool HasOpenVpnCredentials => OpenVpnCredentials != null;

    /// <summary>
    /// True only when the token is non-blank and both credential objects are non-null; expiry and
    /// anonymity are not checked.
    /// </summary>
    public bool HasAllRequiredData => HasToken && HasWireGuardKeyPair && HasOpenVpnCredentials;
}
