/*
 * Drives the Alternative ID product badge from two Caliburn.Micro messages, and uses the
 * visiting-history service only when the app starts.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AlternativeID.Events;
using Calvelix.Common.Badge.Triggers;
using Calvelix.Common.Models;
using Calvelix.Domain.AlternativeId.Contracts;
using Calvelix.Domain.Application.Events;

namespace Calvelix.AlternativeID.Common.Badge.Triggers;

public class AlternativeIdOpenedBadgeTrigger :
    BadgeTriggerBase,
    IHandle<AlternativeIdOpened>,
    IHandle<AppStarting>
{
    private readonly IAlternativeIdProductVisitingHistoryService _alternativeIdProductVisitingHistoryService;

    public AlternativeIdOpenedBadgeTrigger(
        IAlternativeIdProductVisitingHistoryService alternativeIdProductVisitingHistoryService)
    {
        _alternativeIdProductVisitingHistoryService = alternativeIdProductVisitingHistoryService;
    }

    /// <summary>
    /// Ties this trigger to the Alternative ID product.
    /// </summary>
    public override ProductType Product => ProductType.AlternativeId;

    public Task HandleAsync(AlternativeIdOpened message, CancellationToken cancellationToken)
    {
        // Opening the product clears the status directly, without asking the history service.
        UpdateStatusTo(false);

        return Task.CompletedTask;
    }

    public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
    {
        // The history result is negated, so the status is true only when Alternative ID has never
        // been opened; a past visit gives false.
        var wasNotVisited = !await _alternativeIdProductVisitingHistoryService.WasAlternativeIdOpened();

        UpdateStatusTo(wasNotVisited);
    }
}
