using System;
using System.Collections.Generic;

namespace Calvelix.Dialogs.Options;

/// <summary>
/// The dialogs that may be shown while the onboarding is on screen, by view model type.
/// </summary>
public record DynamicOnboardingDialogRuleOptions
{
    public required IReadOnlyCollection<Type> AllowedDialogs { get; init; }
}
