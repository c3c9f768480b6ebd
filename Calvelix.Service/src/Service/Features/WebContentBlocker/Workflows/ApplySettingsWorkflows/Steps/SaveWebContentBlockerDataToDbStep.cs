/*
 * Saves the applied web content blocker settings, the adapter DNS records and the optional DNS
 * filter settings to the repository as one reversible workflow step. Run reads all three stored
 * values before writing anything. It then saves each new value and records the matching old value
 * only after that save returns. Rollback writes the recorded old values back.
 */
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows.Steps;

public class SaveWebContentBlockerDataToDbStep : ReversibleStepBase, IReversibleStep<ApplySettingsContext>
{
  private readonly IWebContentBlockerRepository _webContentBlockerRepository;
  /// <summary>
  /// These snapshots are captured by Run for Rollback and stay null until Run records them.
  /// </summary>
  private WebContentBlockerSettingsData _originalWebContentBlockerSettingsData;
  private List<NetworkAdapterDnsIpAddressesData> _originalNetworkAdapterDnsIpAddresses;
  private DnsFilterSettingsData _originalDnsFilterSettingsData;

  public SaveWebContentBlockerDataToDbStep(IWebContentBlockerRepository webContentBlockerRepository)
  {
    _webContentBlockerRepository = webContentBlockerRepository;
  }

  public async Task Run(ApplySettingsContext context, CancellationToken token)
  {
    // All three reads happen before the first save, so the snapshots describe the state before
    // this step ran.
    WebContentBlockerSettingsData originalWebContentBlockerSettingsData = await _webContentBlockerRepository.GetWebContentBlockerSettings();
    List<NetworkAdapterDnsIpAddressesData> originalNetworkAdapterDnsIpAddresses = await _webContentBlockerRepository.GetNetworkAdapterConfigurations();
    DnsFilterSettingsData originalDnsFilterSettings = await _webContentBlockerRepository.GetDnsFilterSettings();

    WebContentBlockerSettingsData updatedWebContentBlockerSettingsData = WebContentBlockerSettingsMapper.MapToData(context.Settings);
    List<NetworkAdapterDnsIpAddressesData> updatedNetworkAdapterSettingsData = context.CurrentNetworkAdapterSettings.Select(adapter => NetworkAdapterDnsIpAddressesMapper.MapToData(adapter)).ToList();
    DnsFilterSettingsData? updatedDnsListenerData = context.DnsFilterSettings != null ? DnsFilterSettingsMapper.MapToData(context.DnsFilterSettings) : null;

    await _webContentBlockerRepository.SaveWebContentBlockerSettings(updatedWebContentBlockerSettingsData);
    _originalWebContentBlockerSettingsData = originalWebContentBlockerSettingsData;
    await _webContentBlockerRepository.SaveNetworkAdapterConfigurations(updatedNetworkAdapterSettingsData);
    _originalNetworkAdapterDnsIpAddresses = originalNetworkAdapterDnsIpAddresses;
    // With no filter settings in the context, the stored filter settings are not touched and their
    // snapshot is not recorded.
    if (updatedDnsListenerData != null)
    {
      await _webContentBlockerRepository.SaveDnsFilterSettings(updatedDnsListenerData);
      _originalDnsFilterSettingsData = originalDnsFilterSettings;
    }
  }

  public async Task Rollback(ApplySettingsContext context)
  {
    // Restores in the same order that Run saved.
    await _webContentBlockerRepository.SaveWebContentBlockerSettings(_originalWebContentBlockerSettingsData);
    await _webContentBlockerRepository.SaveNetworkAdapterConfigurations(_originalNetworkAdapterDnsIpAddresses);
    await _webContentBlockerRepository.SaveDnsFilterSettings(_originalDnsFilterSettingsData);
  }
}
