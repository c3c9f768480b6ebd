/*
 * Contract for a reversible workflow run on VPN state changes: a condition check over state,
 * protocol and settings, a context built from the settings, and a workflow over that context.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplyVpnStateChanges
{
    public interface IApplyVpnStateChangesWorkflow
    {
        bool HasConditionsForWorkflow(VpnState state, VpnProtocol? protocol, WebContentBlockerSettings settings);

        Task<ApplyVpnStateChangesContext> CreateContext(WebContentBlockerSettings settings);

        ReversibleWorkflow<ApplyVpnStateChangesContext> Build();
    }
}
