/*
 * Builds new web content blocker workflow steps and gives each one only the injected services it
 * needs. Every call returns a fresh instance. This matters for SaveWebContentBlockerDataToDbStep,
 * which keeps its rollback snapshots in instance fields, so each workflow run gets its own
 * snapshots.
 */
using Calvelix.API.Clients;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows.Steps;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.ServiceCredentials;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows;

public class WebContentBlockerWorkflowStepFactory : IWebContentBlockerWorkflowStepFactory
{
  private readonly IDnsFilterService _dnsFilterService;
  private readonly IServiceCredentialsRepository _serviceCredentialsRepository;
  private readonly INetworkAdapterService _networkAdapterService;
  private readonly INetworkAdapterIdProvider _iNetworkAdapterIdProvider;
  private readonly IWebContentBlockerRepository _webContentBlockerRepository;
  private readonly IWebContentBlockerApiClient _webContentBlockerApiClient;

  public WebContentBlockerWorkflowStepFactory(IDnsFilterService dnsFilterService, IServiceCredentialsRepository serviceCredentialsRepository, INetworkAdapterService networkAdapterService, IWebContentBlockerRepository webContentBlockerRepository, IWebContentBlockerApiClient webContentBlockerApiClient, INetworkAdapterIdProvider iNetworkAdapterIdProvider)
  {
    _dnsFilterService = dnsFilterService;
    _serviceCredentialsRepository = serviceCredentialsRepository;
    _networkAdapterService = networkAdapterService;
    _webContentBlockerRepository = webContentBlockerRepository;
    _webContentBlockerApiClient = webContentBlockerApiClient;
    _iNetworkAdapterIdProvider = iNetworkAdapterIdProvider;
  }

  /// <summary>
  /// Returns the concrete step type, while the other factory methods return the step's interface.
  /// </summary>
  public StartLocalDnsListenerStep GetStartLocalDnsListenerStep()
  {
    return new StartLocalDnsListenerStep(_dnsFilterService);
  }

  /// <summary>
  /// This step's context type is IUpdateNetworkAdapter rather than ApplySettingsContext, so it fits
  /// any workflow whose context implements that interface.
  /// </summary>
  public IReversibleStep<IUpdateNetworkAdapter> UpdateNetworkAdapterStep()
  {
    return new UpdateNetworkAdapterStep(_networkAdapterService);
  }

  public IReversibleStep<ApplySettingsContext> SaveWebContentBlockerDataToDbStep()
  {
    return new SaveWebContentBlockerDataToDbStep(_webContentBlockerRepository);
  }

  /// <summary>
  /// Typed on ISettings, so any context that exposes Settings can use this step.
  /// </summary>
  public IReversibleStep<ISettings> SendSettingsToApiStep()
  {
    return new SendSettingsToApiStep(_webContentBlockerApiClient);
  }

  /// <summary>
  /// Named for a DNS proxy, but it builds StopLocalDnsListenerStep, which stops the same
  /// IDnsFilterService that the start step starts.
  /// </summary>
  public IReversibleStep<ApplySettingsContext> StopLocalDnsProxyStep()
  {
    return new StopLocalDnsListenerStep(_dnsFilterService);
  }
}
