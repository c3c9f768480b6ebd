/*
 * Turns each ConcreteNotificationType value into the message object that represents it, through
 * the MapToMessage extension method. Pause, scan, repair and service cases are built inline with
 * fixed values. The four VPN cases go through CreateVpnStateChanged, which calls
 * CreateFakeLocation, so every VPN message carries a new Guid for itself and another for its
 * location. Values with no arm throw InvalidEnumArgumentException.
 */
using System.ComponentModel;
using TelleRen.Restart.Messages;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.AntivirusService.Contracts.Setup.Events;
using Calvelix.Common.Notifications.Testing.Models;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;

namespace Calvelix.Common.Notifications.Testing.Mappers;

public static class ConcreteNotificationTypeToMessageMapper
{
    /// <summary>
    /// Returns object because the arms produce unrelated event types, so callers only learn the
    /// concrete type at run time. For example, VpnAutoConnected yields a VpnStateChanged with state
    /// Connected, reason AutoConnect and previous state Connecting.
    /// </summary>
    public static object MapToMessage(this ConcreteNotificationType type)
    {
        // The two full-scan arms differ only in IsMissed, and both use ScanId 1 and
        // ScanType.Quick. The discard arm reports the numeric value, so a new enum member without
        // an arm still compiles but throws when mapped.
        return type switch
        {
            ConcreteNotificationType.AvRealtimePauseEndingSoon => new RealtimeResumingSoon
            {
                ResumingIn = TimeSpan.FromMinutes(1)
            },
            ConcreteNotificationType.AvWebProtectionPauseEndingSoon => new NetProtectionResumingSoon
            {
                ResumingIn = TimeSpan.FromMinutes(1)
            },
            ConcreteNotificationType.AvFullScanStartingSoon => new ScheduledScanStartingSoon
            {
                ScanId = 1,
                IsMissed = false,
                ScanType = ScanType.Quick
            },
            ConcreteNotificationType.AvMissedFullScanStartingSoon => new ScheduledScanStartingSoon
            {
                ScanId = 1,
                IsMissed = true,
                ScanType = ScanType.Quick
            },
            ConcreteNotificationType.AvScanWillStartWhenCurrentFinishes => new ScheduledScanDelayedUntilCurrentFinishes
            {
                ScanId = 1,
                ScanType = ScanType.Quick
            },
            ConcreteNotificationType.AvRepairRequired => new CorruptedSetupDetected(),
            ConcreteNotificationType.VpnConnecting => CreateVpnStateChanged(VpnState.Connecting, ConnectionReason.Regular, VpnState.Disconnected),
            ConcreteNotificationType.VpnConnected => CreateVpnStateChanged(VpnState.Connected, ConnectionReason.Regular, VpnState.Connecting),
            ConcreteNotificationType.VpnAutoConnected => CreateVpnStateChanged(VpnState.Connected, ConnectionReason.AutoConnect, VpnState.Connecting),
            ConcreteNotificationType.VpnDisconnected => CreateVpnStateChanged(VpnState.Disconnected, ConnectionReason.Regular, VpnState.Connected),
            ConcreteNotificationType.AvServiceCouldNotStart => new AntivirusServiceRestartFailed(),
            _ => throw new InvalidEnumArgumentException(nameof(type), (int) type, type.GetType())
        };
    }
    
    /// <summary>
    /// Builds a Location from fixed values plus a Guid created on each call, so no two calls return
    /// the same identifier.
    /// </summary>
    private static Location CreateFakeLocation()
    {
        return new Location(
            Guid.NewGuid(),
            "Lithuania",
            "lt-vno.prod.example",
            new List<string>(),
            "LT",
            "Lithuania",
            "Europe",
            2,
            true,
            new List<string>(),
            LocationType.Generic,
            false,
            string.Empty,
            Guid.Empty,
            false,
            false,
            "",
            0,
            null
        );
    }

    /// <summary>
    /// The trailing argument is the state being left, so VpnDisconnected passes Connected here. The
    /// protocol is always Automatic and the change intent Unknown.
    /// </summary>
    private static VpnStateChanged CreateVpnStateChanged(VpnState state, ConnectionReason connectionReason, VpnState previousState) =>
        new(Guid.NewGuid(), state, VpnProtocol.Automatic, CreateFakeLocation(), false, connectionReason, false, false,
            Calvelix.Domain.Analytics.EventsParameters.VpnEvents.ConnectionChangeIntent.Unknown, previousState);
}
