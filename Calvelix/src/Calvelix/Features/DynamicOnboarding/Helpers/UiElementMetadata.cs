using System.Windows;

namespace Calvelix.Features.DynamicOnboarding.Helpers;

/// <summary>
/// Represents the UI element and its position.
/// </summary>
public record UiElementMetadata
{
    /// <summary>
    /// Gets the UI element that contains the target element.
    /// This is usually a <see cref="System.Windows.Controls.ListBoxItem"/> element in case of a sidebar.
    /// </summary>
    public required FrameworkElement Element { get; init; }

    /// <summary>
    /// Gets the position of the element.
    /// </summary>
    public required Point Position { get; init; }
}
