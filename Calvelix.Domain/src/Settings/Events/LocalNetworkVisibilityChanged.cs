/*
 * Immutable message holding whether the local network is now visible.
 */
namespace Calvelix.Domain.Settings.Events;

public class LocalNetworkVisibilityChanged
{
    public LocalNetworkVisibilityChanged(bool isVisible)
    {
        IsVisible = isVisible;
    }

    public bool IsVisible { get; }
}
