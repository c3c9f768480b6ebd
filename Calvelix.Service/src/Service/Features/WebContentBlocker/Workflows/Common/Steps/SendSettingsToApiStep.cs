/*
 * Pushes the current web content blocker settings and code to a remote API as one workflow step,
 * turning a failed result into an exception so the workflow stops. Rollback does nothing, so data
 * already sent stays sent if a later step fails.
 */
using Calvelix.API.Errors;
using Calvelix.API.Extensions;
using Calvelix.Service.Features.WebContentBlocker.DataSync;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class SendSettingsToApiStep : ReversibleStepBase, IReversibleStep<ISyncSettings>
{
    private readonly IWebContentBlockerDataSynchronizer _webContentBlockerDataSynchronizer;

    public SendSettingsToApiStep(IWebContentBlockerDataSynchronizer webContentBlockerDataSynchronizer)
    {
        _webContentBlockerDataSynchronizer = webContentBlockerDataSynchronizer;
    }

    public async Task Run(ISyncSettings context, CancellationToken token)
    {
        var result = await _webContentBlockerDataSynchronizer.SendUpdatedDeviceData(context.Settings, context.Code);
        if (result.IsSuccess)
        {
            return;
        }

        // An HTTP error takes priority and keeps its status code. Otherwise the first error's
        // message goes into a generic step exception, and that message is blank when the error
        // list is empty.
        var httpError = result.Errors.FirstOrDefaultHttpError();
        if (httpError is not null)
        {
            throw new DataSyncException(httpError.StatusCode, httpError.Message);
        }

        throw new ReversibleStepException($"Unexpected error occured while sending settings data. Error: {result.Errors.FirstOrDefault()?.Message}");
    }

    public Task Rollback(ISyncSettings context)
    {
        return Task.CompletedTask;
    }
}
