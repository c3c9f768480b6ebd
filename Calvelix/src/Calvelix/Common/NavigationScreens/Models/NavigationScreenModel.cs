using Caliburn.Micro;

namespace Calvelix.Common.NavigationScreens.Models;

/// <summary>
/// What a navigation screen frames: the screen itself, its header and footer, whether it can go
/// back, and how it is left.
/// </summary>
public record NavigationScreenModel
{
    public NavigationScreenType ScreenType { get; init; }

    public NavigationScreenExitType ExitType { get; init; }

    public required Screen Content { get; init; }

    public bool IsBackButtonVisible { get; init; }

    public NavigationScreenHeaderModel? Header { get; init; }

    public NavigationScreenFooterModel? Footer { get; init; }
}
