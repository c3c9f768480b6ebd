/*
 * Positional record with one IsResetMode flag that is false when no argument is passed.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record EndOnboardingSurvey(bool IsResetMode = false);
