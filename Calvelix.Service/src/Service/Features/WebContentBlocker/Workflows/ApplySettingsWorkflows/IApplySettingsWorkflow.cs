/*
 * Contract for a reversible workflow that applies content blocker settings: a caller checks the
 * conditions, creates a context from the settings, then runs the built workflow.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows
{
    public interface IApplySettingsWorkflow
    {
        /// <summary>
        /// The protocol is nullable, so implementations must handle a VPN state with no known
        /// protocol.
        /// </summary>
        bool HasConditionsForWorkflow(WebContentBlockerSettings current, WebContentBlockerSettings updated, VpnState vpnState, VpnProtocol? protocol);

        Task<ApplySettingsContext> CreateContext(WebContentBlockerSettings settings);

        ReversibleWorkflow<ApplySettingsContext> Build();
    }
}
