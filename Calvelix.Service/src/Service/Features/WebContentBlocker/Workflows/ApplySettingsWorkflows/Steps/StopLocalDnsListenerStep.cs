/*
 * A workflow step that stops the local DNS filter unconditionally. On rollback, it starts the
 * filter again with the context's filter settings when any are present.
 */
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows.Steps;

public class StopLocalDnsListenerStep : ReversibleStepBase, IReversibleStep<ApplySettingsContext>
{
  private readonly IDnsFilterService _dnsFilterService;

  public StopLocalDnsListenerStep(IDnsFilterService dnsFilterService)
    {
        _dnsFilterService = dnsFilterService;
    }

  public Task Run(ApplySettingsContext context, CancellationToken token)
  { 
    _dnsFilterService.Stop();
    return Task.CompletedTask;
  }

  public Task Rollback(ApplySettingsContext context)
  {
    // Without settings, the filter stays stopped after rollback, even if it was running before
    // Run.
    if (context.DnsFilterSettings == null)
    {
      return Task.CompletedTask;
    }

    _dnsFilterService.Start(context.DnsFilterSettings);
    return Task.CompletedTask;
  }
}
