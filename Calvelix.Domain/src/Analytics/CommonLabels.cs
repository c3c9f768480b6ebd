/*
 * Shared label strings, each equal to its constant's name through nameof.
 */
namespace Calvelix.Domain.Analytics;

public static class CommonLabels
{
    public const string On = nameof(On);
    public const string Off = nameof(Off);
    public const string Tray = nameof(Tray);
}
