/*
 * Runs diagnostics collection on request and reports feature status. CollectDiagnostics gathers
 * log file search info and adds bypasser data as an extra JSON file when present. It sends
 * everything through the diagnostics manager, tagged with the app version, and then publishes a
 * completed event with the returned id. On any failure it logs, publishes a failed event and
 * rethrows. GetFeatureStatus asks MediatR for feature info and copies the feature map into the
 * contract model.
 */
using MediatR;
using NLog;
using BrivaRia;
using BrivaRia.Models;
using Calvelix.Infrastructure.Diagnostics.Contracts.Bypasser;
using Calvelix.Infrastructure.Diagnostics.Logging;
using Calvelix.Messaging;
using Calvelix.Service.Features.Diagnostics.Queries;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.Diagnostics.Events;
using Calvelix.ServiceContracts.Diagnostics.Hubs;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.Diagnostics.Hubs;

public class DiagnosticsHub : IDiagnosticsHubServer
{
  private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
  private readonly IEventAggregator _eventAggregator;
  private readonly IRelease _release;
  private readonly ILogFileManager _logFileManager;
  private readonly IDiagnosticsManager _diagnosticsManager;
  private readonly IMediator _mediator;

  public DiagnosticsHub(
    IEventAggregator eventAggregator,
    IRelease release,
    ILogFileManager logFileManager,
    IDiagnosticsManager diagnosticsManager,
    IMediator mediator)
  {
    _eventAggregator = eventAggregator;
    _release = release;
    _logFileManager = logFileManager;
    _diagnosticsManager = diagnosticsManager;
    _mediator = mediator;
  }

  public async Task CollectDiagnostics(DiagnosticsCollectionModel model)
  {
    try
    {
      var searchInfos = _logFileManager.GetLogFileSearchInfos(model.AppDataPath, model.TempFolder);

      var customData = PrepareCustomFiles(model);

      // The client string is the fixed CalvelixWindows/ prefix followed by whatever the release
      // reports as its version.
      var diagnosticsId = await _diagnosticsManager.SendDiagnostics(
        model.Email,
        model.Tag,
        searchInfos,
        customData,
        model.DomainName,
        model.UserId, model.Description,
        $"CalvelixWindows/{_release.GetVersion()}");

      await _eventAggregator.PublishAsync(new DiagnosticsCollectionCompleted { Id = diagnosticsId });
    }
    catch (Exception e)
    {
      _logger.Error(e, "Failed to collect diagnostics.");
      await _eventAggregator.PublishAsync(new DiagnosticsCollectionFailed { Exception = e });
      // Rethrowing after the event means the caller sees the failure as well as event subscribers
      // such as the analytics manager.
      throw;
    }
  }
  
  public async Task<ServiceContracts.Diagnostics.Models.FeatureStatus> GetFeatureStatus()
  {
    var result = await _mediator.Send(new FeatureStatusInfoQuery());
    return new ServiceContracts.Diagnostics.Models.FeatureStatus
    {
      Features = result.Features
    };
  }

  private static List<FileData>? PrepareCustomFiles(DiagnosticsCollectionModel model)
  {
    if (model.BypasserData is null)
    {
      return null;
    }
    var serializedBypasserData = System.Text.Json.JsonSerializer.Serialize(model.BypasserData);
    // Guards against an empty serialization so that no blank bypasser.json is attached; returning
    // null means no custom files are sent.
    if (string.IsNullOrWhiteSpace(serializedBypasserData)) return null;
    return
    [
      new FileData
      {
        FileName = "bypasser.json",
        FileContent = serializedBypasserData
      }
    ];
  }
}
