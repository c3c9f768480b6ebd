/*
 * Event payload carrying changed external user data: IP address, location fields, ISP and several
 * boolean flags. Every member must be set at construction; VpnConnectionId must be assigned but
 * may be null.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.ExternalUserData.Events;

public record ExternalUserDataChanged
{
    public required string Ip { get; init; }
    public required string City { get; init; }
    public required string CountryCode { get; init; }
    public required string Region { get; init; }
    public required bool IsTorrentFriendly { get; init; }
    public required bool Secured { get; init; }
    public required string Isp { get; init; }
    public required bool IsRestricted { get; init; }
    public required string Country { get; init; }

    public required Guid? VpnConnectionId { get; init; }
}
