/*
 * Positional record wrapping a single OnboardingSurvey, with equality decided by that survey's own
 * equality.
 */
using Calvelix.Domain.Features.DynamicOnboarding;

namespace Calvelix.Features.DynamicOnboarding.Messages;

public record StartOnboardingSurvey(OnboardingSurvey Survey);
