/*
 * Antivirus onboarding: deciding whether setup should start, starting installation or a quick
 * scan, and finishing the step with three protection on/off choices.
 */
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services.Antivirus;

public interface IAntivirusOnboardingService : IProductOnboardingService
{
    Task<bool> ShouldStartSetup();
    Task StartQuickScanIfSetupNotInProgress();
    Task StartAntivirusInstallation();
    Task CompleteStepWithPreferences(bool shouldStartNetProtection, bool shouldStartRealtimeProtection, bool shouldStartScheduledScans);
}
