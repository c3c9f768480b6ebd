/*
 * Answers the auto-delete status query by combining the current on/off state and start time from
 * the auto-delete controller with the configured retention period. The controller is awaited once
 * per request. The retention period comes from the injected options and does not change between
 * requests.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Quarantine.Controllers;
using Calvelix.AntivirusService.Features.Quarantine.Options;

namespace Calvelix.AntivirusService.Features.Quarantine.Queries.Handlers;

public class AutoDeleteQueryHandler : IRequestHandler<AutoDeleteStatusQuery, QuarantineDetails>
{
    private readonly IAutoDeleteController _autoDeleteController;
    private readonly QuarantineOptions _quarantineOptions;

    public AutoDeleteQueryHandler(
        IAutoDeleteController autoDeleteController,
        QuarantineOptions quarantineOptions)
    {
        _autoDeleteController = autoDeleteController;
        _quarantineOptions = quarantineOptions;
    }

    public async Task<QuarantineDetails> Handle(
        AutoDeleteStatusQuery request,
        CancellationToken cancellationToken)
    {
        var autoDeleteStatus = await _autoDeleteController.GetAutoDeleteStatus();

        // Both status fields are read from the same status object, so IsAutoDeleteOn and
        // AutoDeleteStartedAt come from a single reading.
        return new QuarantineDetails
        {
            ThreatRetentionPeriod = _quarantineOptions.ThreatRetentionPeriod,
            IsAutoDeleteOn = autoDeleteStatus.IsOn,
            AutoDeleteStartedAt = autoDeleteStatus.StartedAt
        };
    }
}
