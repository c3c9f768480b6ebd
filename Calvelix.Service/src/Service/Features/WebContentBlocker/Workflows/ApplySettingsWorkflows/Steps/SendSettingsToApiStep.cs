/*
 * Sends the current web content blocker settings to the device configuration API as a workflow
 * step, after mapping them to a request DTO. A failed result becomes a ReversibleStepException
 * that carries the first error's message. Rollback does nothing because the step changes no local
 * state.
 */
using FluentResults;
using Calvelix.API.Clients;
using Calvelix.API.Models.WebContentBlocker;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows.Steps;

public class SendSettingsToApiStep : ReversibleStepBase, IReversibleStep<ISettings>
{
  private readonly IWebContentBlockerApiClient _webContentBlockerApiClient;

  public SendSettingsToApiStep(IWebContentBlockerApiClient webContentBlockerApiClient)
  {
    _webContentBlockerApiClient = webContentBlockerApiClient;
  }

  public async Task Run(ISettings context, CancellationToken token)
  {
    DeviceConfigRequestDto requestDto = WebContentBlockerSettingsMapper.MapToDto(context.Settings);
    Result result = await _webContentBlockerApiClient.UpdateDeviceConfig(requestDto);

    if (result.IsFailed)
    {
      // Only the first error's text is kept, and any further errors are dropped.
      throw new ReversibleStepException(result.Errors.First().Message);
    }
  }

  public Task Rollback(ISettings context)
  {
    return Task.CompletedTask;
  }
}
