/*
 * Starts an antivirus setup update when the service reports that an update setup is needed. It
 * first checks subscription validity through the subscription manager and skips the update with a
 * log entry when the check fails. The update is passed the license type and root certificate
 * approval from the event.
 */
using Caliburn.Micro;
using NLog;
using Calvelix.AntivirusService.Contracts.Update.Events;
using Calvelix.Domain.Subscriptions;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Utilities;

namespace TelleRen.Setup.Managers;

public class UpdateSetupManager : IHandle<UpdateSetupDetected>
{
    private readonly IAntivirusSetupProcessManager _setupProcessManager;
    private readonly ISubscriptionManager _subscriptionManager;

    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public UpdateSetupManager(IAntivirusSetupProcessManager setupProcessManager,
        ISubscriptionManager subscriptionManager)
    {
        _setupProcessManager = setupProcessManager;
        _subscriptionManager = subscriptionManager;
    }

    public async Task HandleAsync(UpdateSetupDetected message, CancellationToken cancellationToken)
    {
        if (await IsUserLoggedOut())
        {
            _logger.Info("Skipping update because user is logged out");
            return;
        }

        // Fire-and-forget, so the handler returns before the update process completes and its
        // result is not observed here.
        _setupProcessManager.StartUpdateProcess(message.LicenseType, message.IsRootCertificateApproved).Forget();
    }

    private async Task<bool> IsUserLoggedOut()
    {
        // The user counts as logged out whenever IsSubscriptionValid returns false.
        return !await _subscriptionManager.IsSubscriptionValid(false);
    }
}
