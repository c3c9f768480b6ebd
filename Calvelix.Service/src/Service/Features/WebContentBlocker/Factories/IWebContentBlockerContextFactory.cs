/*
 * Builds context objects for web content blocker workflows: enable, disable, reconfigure,
 * reconfigure after the VPN connects or disconnects, reconfigure after network changes, and two
 * clean-up cases.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.ServiceContracts.VPN.Models;
using VpnConnectionState = Calvelix.Service.Features.WebContentBlocker.Models.VpnConnectionState;

namespace Calvelix.Service.Features.WebContentBlocker.Factories;

public interface IWebContentBlockerContextFactory
{
    /// <summary>
    /// Only enable, reconfigure and the plain clean-up are synchronous; the other five return Tasks
    /// and must be awaited.
    /// </summary>
    ApplySettingsContext CreateContextToEnable(
        WebContentBlockerSettings settings,
        VpnConnectionState state,
        string code = "");

    Task<DisableSettingsContext> CreateContextToDisable(
        WebContentBlockerSettings settings,
        VpnConnectionState state,
        string code = "");

    Task<ReconfigureForDisconnectedVpnContext> CreateContextToReconfigureForDisconnectedVpn(
        WebContentBlockerSettings settings,
        VpnProtocol protocol);

    Task<ReconfigureForConnectedVpnContext> CreateContextToReconfigureForConnectedVpn(
        WebContentBlockerSettings settings,
        VpnProtocol protocol);

    ReconfigureSettingsContext CreateContextToReconfigure(
        WebContentBlockerSettings settings,
        string code = "");

    CleanUpContext CreateCleanUpContext();

    Task<CleanUpOnShutdownContext> CreateCleanUpOnShutdownContext();

    Task<ReconfigureForNetworkChangesContext> CreateContextToReconfigureForNetworkChanges(
        Guid modifiedNetworkInterfaceIds);
}
