/*
 * Badge trigger for the antivirus product whose status follows the outcome of the last antivirus
 * setup. A finished setup turns the status on only for the AcsNotSupported failure reason, and
 * opening the main antivirus router turns it off again. Both handlers finish synchronously and
 * return a completed task.
 */
using Caliburn.Micro;
using Calvelix.Common.Badge.Triggers;
using Calvelix.Common.Models;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Persistence.Contracts.Application;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;

namespace TelleRen.Setup.Badge.Triggers;

public class AcsNotSupportedBadgeTrigger : BadgeTriggerBase, IHandle<AntivirusSetupFinished>, IHandle<ActiveRouterChanged>
{
    private static readonly Guid _triggerId = new("88B10536-4AFF-4C9D-A3F7-5758B585D277");
    
    public AcsNotSupportedBadgeTrigger(IBadgeTriggerDataRepository badgeTriggerDataRepository) : base(badgeTriggerDataRepository) { }
    public override Guid TriggerId => _triggerId;
    public override ProductType Product => ProductType.Antivirus;

    public Task HandleAsync(ActiveRouterChanged message, CancellationToken cancellationToken)
    {
        // Router changes to any other router are ignored, so the status stays as the last setup
        // left it.
        if (message.RouterType != RouterType.AntivirusMain)
            return Task.CompletedTask;

        UpdateStatusTo(false);
        return Task.CompletedTask;
    }

    public Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
    {
        // Any other reason, or a setup with another outcome, sets the status back to false rather
        // than leaving it unchanged.
        bool acsNotSupported = message.Reason == FailureReason.AcsNotSupported;
        UpdateStatusTo(acsNotSupported);
        return Task.CompletedTask;
    }
}
