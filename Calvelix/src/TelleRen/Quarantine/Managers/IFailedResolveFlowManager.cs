/*
 * Handles failed threat resolutions, with callbacks to retry restoring or deleting.
 */
using Calvelix.AntivirusService.Contracts.Threats.Events;

namespace TelleRen.Quarantine.Managers;

public interface IFailedResolveFlowManager
{
    Task HandleResolveFailures(ThreatsResolved threatsResolved, Action retryRestore, Action retryDelete);
}
