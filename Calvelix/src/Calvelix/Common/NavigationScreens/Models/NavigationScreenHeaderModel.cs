using Calvelix.Application.Languages;
using Calvelix.Common.Analytics.Models;

namespace Calvelix.Common.NavigationScreens.Models;

/// <summary>
/// The header a navigation screen shows above its content: the title, an optional badge, the step
/// of a multi-step flow, and the analytics sent when the screen is closed from the header.
/// </summary>
public record NavigationScreenHeaderModel
{
    public ITranslation HeaderText { get; init; }

    public ITranslation? BadgeText { get; init; }

    public StepDetails? StepDetails { get; init; }

    public AnalyticsModel? CloseAnalyticsModel { get; init; }
}
