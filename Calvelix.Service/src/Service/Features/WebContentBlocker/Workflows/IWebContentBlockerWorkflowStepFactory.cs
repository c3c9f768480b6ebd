/*
 * Builds the content-blocker workflow steps: one that starts the local DNS listener, plus
 * reversible steps that update adapters, save data, send settings and stop the proxy.
 */
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows.Steps;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows;

public interface IWebContentBlockerWorkflowStepFactory
{
  StartLocalDnsListenerStep GetStartLocalDnsListenerStep();
  /// <summary>
  /// Each step is typed by its context, so this step runs on any IUpdateNetworkAdapter.
  /// </summary>
  IReversibleStep<IUpdateNetworkAdapter> UpdateNetworkAdapterStep();
  IReversibleStep<ApplySettingsContext> SaveWebContentBlockerDataToDbStep();
  IReversibleStep<ISettings> SendSettingsToApiStep();
  IReversibleStep<ApplySettingsContext> StopLocalDnsProxyStep(); 
}
