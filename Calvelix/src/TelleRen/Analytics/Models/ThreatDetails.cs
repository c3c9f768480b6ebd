/*
 * Immutable name-and-type pair that ThreatDetailsAnalytics builds from each ThreatAdded event.
 */
namespace TelleRen.Analytics.Models;

public class ThreatDetails
{
    public ThreatDetails(string name, string type)
    {
        Name = name;
        Type = type;
    }

    public string Name { get; }
    public string Type { get; }
}
