namespace Calvelix.Locations.Messages;

/// <summary>
/// Message that contains Location name change in search
/// </summary>
public sealed class LocationSearchTermChangedMessage
{
    public LocationSearchTermChangedMessage(string searchTerm)
    {
        SearchTerm = searchTerm;
    }

    public string SearchTerm { get; }
}
