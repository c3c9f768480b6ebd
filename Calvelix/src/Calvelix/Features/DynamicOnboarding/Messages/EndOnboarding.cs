/*
 * Record with one required IsResetMode flag; creating it without setting the flag fails to
 * compile.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record EndOnboarding
{
    public required bool IsResetMode { get; init; }
}
