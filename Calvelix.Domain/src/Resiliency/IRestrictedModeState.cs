/*
 * Exposes restricted-mode state as read-only flags for the default domain, each VPN port and its
 * alternatives, and experiment overrides. It also provides a GetState model and three change
 * events.
 */
using Calvelix.Domain.Resiliency.Models;
using System;

namespace Calvelix.Domain.Resiliency
{
    public interface IRestrictedModeState
    {
        event EventHandler<bool> IsRestrictedOrAreAllPortsBlockedChanged;
        /// <summary>
        /// Handlers receive the state object itself, so they can read every flag above without a
        /// separate GetState call.
        /// </summary>
        event EventHandler<IRestrictedModeState> RestrictedModeStateChanged;
        event EventHandler<bool> ShouldDecryptLocationEntriesChanged;

        bool IsNoBordersEnabled { get; }
        bool IsDefaultDomainBlocked { get; }
        bool IsRestricted { get; }
        bool AreAllDefaultVpnPortsBlocked { get; }
        bool ArePortsPartiallyBlocked { get; }
        bool IsWireGuardPortBlocked { get; }
        bool IsOpenVpnUdpPortBlocked { get; }
        bool IsOpenVpnTcpPortBlocked { get; }
        bool AreAllOpenVpnPortAlternativesBlocked { get; }
        bool Is443PortBlocked { get; }
        bool Is80PortBlocked { get; }
        bool ArePortsBlockedByExperiment { get; }
        bool IsNoBordersEnabledByExperiment { get; }

        RestrictedModeStateModel GetState();
    }
}
