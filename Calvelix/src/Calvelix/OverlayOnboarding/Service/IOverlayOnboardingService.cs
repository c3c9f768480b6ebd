using System.Windows;
using System.Windows.Controls;
using Calvelix.OverlayOnboarding.Enums;

namespace Calvelix.OverlayOnboarding.Service;

/// <summary>
/// Drives overlay onboarding tips: triggering, showing steps in the Antivirus tab, closing and
/// completing.
/// </summary>
public interface IOverlayOnboardingService
{
    Task TriggerOnboarding(OverlayOnboardingType type);

    /// <summary>
    /// Shows tip T at the given position; currentStep and totalSteps describe progress through the
    /// flow.
    /// </summary>
    Task ShowInAntivirusTab<T>(
        OverlayOnboardingPosition position,
        Dock[] pointDirections,
        Dock tipPositionRelativeToTarget,
        int currentStep,
        int totalSteps)
        where T : OverlayOnboardingTip;

    Task CloseInAntivirus();

    /// <summary>
    /// Shows tip T at the given position in the VPN tab, like ShowInAntivirusTab.
    /// </summary>
    Task ShowInVpnTab<T>(
        OverlayOnboardingPosition position,
        Dock[] pointDirections,
        Dock tipPositionRelativeToTarget,
        int currentStep,
        int totalSteps)
        where T : OverlayOnboardingTip;

    /// <summary>
    /// Asks the orchestrator of the given onboarding to show its next incomplete step.
    /// </summary>
    Task TriggerNextOnboardingStep(OverlayOnboardingType type);

    Task CompleteOnboarding(OverlayOnboardingType onboardingType);

    /// <summary>
    /// Marks the onboarding as started manually; read back through GetIsTriggeredManually.
    /// </summary>
    void SetIsTriggeredManually();

    bool GetIsTriggeredManually();
}
