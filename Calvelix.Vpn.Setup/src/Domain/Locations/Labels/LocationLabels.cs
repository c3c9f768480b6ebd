/*
 * Holds one location label; nameof makes its value the string "Manual".
 */
namespace Calvelix.Domain.Locations.Labels
{
    public static class LocationLabels
    {
        public const string Manual = nameof(Manual);
    }
}
