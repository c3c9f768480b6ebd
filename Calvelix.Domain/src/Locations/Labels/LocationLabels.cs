/*
 * Holds one const string label, Manual, which is compiled into each assembly that uses it.
 */
namespace Calvelix.Domain.Locations.Labels;

public static class LocationLabels
{
    public const string Manual = "Manual";
}
