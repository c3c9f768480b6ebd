/*
 * Record carrying an optional callback in ExtraAction, which is null when no initializer sets it.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record ShowExitOnboardingDialog
{
    public Action? ExtraAction { get; init; }
}
