/*
 * Record with one optional CompletePreviousScreens flag that stays false unless an initializer
 * sets it.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record LastScreen
{
    public bool CompletePreviousScreens { get; init; }
}
