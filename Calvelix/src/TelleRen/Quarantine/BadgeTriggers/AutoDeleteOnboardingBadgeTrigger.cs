/*
 * Works out whether the antivirus badge for the quarantine auto-delete onboarding should show. The
 * badge is on only when onboarding is not yet marked completed and the settings client
 * successfully reports that the antivirus service is not new. The inherited
 * UpdateStatusIfAntivirusAvailable recomputes the status on user login and on
 * QuarantineAutoDeleteOnboardingCompleted, which the orchestrator publishes right after it stores
 * the completed flag, so the badge clears once onboarding is done.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Quarantine.Messages;
using Calvelix.Common.Badge.Triggers;
using Calvelix.Common.Models;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Onboarding;
using Calvelix.Persistence.Contracts.Application;

namespace TelleRen.Quarantine.BadgeTriggers;

public class AutoDeleteOnboardingBadgeTrigger :
    AntivirusRequiredBadgeTriggerBase,
    IHandle<UserLoggedIn>,
    IHandle<QuarantineAutoDeleteOnboardingCompleted>
{
    private readonly IAntivirusSettingsClient _antivirusSettingsClient;
    private readonly IOnboardingRepository _onboardingRepository;

    public AutoDeleteOnboardingBadgeTrigger(IAntivirusSettingsClient antivirusSettingsClient,
        IOnboardingRepository onboardingRepository,
        IBadgeTriggerDataRepository badgeTriggerDataRepository,
        IAntivirusHubConnectionManager antivirusHubConnectionManager)
        : base(badgeTriggerDataRepository, antivirusHubConnectionManager)
    {
        _antivirusSettingsClient = antivirusSettingsClient;
        _onboardingRepository = onboardingRepository;
    }

    public override ProductType Product => ProductType.Antivirus;

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        await UpdateStatusIfAntivirusAvailable();
    }

    public async Task HandleAsync(QuarantineAutoDeleteOnboardingCompleted message, CancellationToken cancellationToken)
    {
        await UpdateStatusIfAntivirusAvailable();
    }

    protected override async Task<bool> GetStatus()
    {
        // The stored flag is checked first, so once onboarding is completed the service is not
        // queried at all.
        var isOnboardingCompleted = await _onboardingRepository.IsQuarantineAutoDeleteOnboardingCompleted();

        if (isOnboardingCompleted)
        {
            return false;
        }

        var isNewAntivirusServiceResult = await _antivirusSettingsClient.IsNewAntivirusService();

        // A failed result gives false and hides the badge. A successful result with Value false
        // (an existing user) gives true, and Value true (a new service) gives false.
        return isNewAntivirusServiceResult.IsSuccess && !isNewAntivirusServiceResult.Value;
    }
}
