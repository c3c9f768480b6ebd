/*
 * A workflow step that starts the local DNS filter with the context's filter settings, or does
 * nothing when the context has none. Its rollback stops the filter.
 */
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows.Steps;

public class StartLocalDnsListenerStep : ReversibleStepBase, IReversibleStep<ApplySettingsContext>
{
  private readonly IDnsFilterService _dnsFilterService;

  public StartLocalDnsListenerStep(IDnsFilterService dnsFilterService)
  {
    _dnsFilterService = dnsFilterService;
  }

  public Task Run(ApplySettingsContext context, CancellationToken token)
  {
    if (context.DnsFilterSettings == null)
    {
      return Task.CompletedTask;
    }

    _dnsFilterService.Start(context.DnsFilterSettings);

    return Task.CompletedTask;
  }

  public Task Rollback(ApplySettingsContext context)
  {
    // Stop is called even when Run skipped Start because no settings were given.
    _dnsFilterService.Stop();
    return Task.CompletedTask;
  }
}
