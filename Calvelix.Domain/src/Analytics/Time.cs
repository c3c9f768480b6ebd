namespace Calvelix.Domain.Analytics;

/// <summary>
/// Turns a measured duration into the whole number that analytics events carry.
/// </summary>
public static class Time
{
    /// <summary>
    /// Rounds seconds to the nearest whole second.
    /// </summary>
    public static int RoundDuration(this double seconds) => (int)Math.Round(seconds);
}
