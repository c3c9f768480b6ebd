namespace Calvelix.SpeedTest;

/// <summary>
///     Types of location that are used in speed test.
/// </summary>
public enum SpeedTestLocationType
{
    /// <summary>
    ///     Recommended list of locations.
    /// </summary>
    Recommended,

    /// <summary>
    ///     Users favorites.
    /// </summary>
    Favorite,

    /// <summary>
    ///     Recently used locations.
    /// </summary>
    Recent,

    /// <summary>
    ///     Locations in Europe.
    /// </summary>
    Europe,

    /// <summary>
    ///     Locations in Asia Pacific.
    /// </summary>
    AsiaPacific,

    /// <summary>
    ///     Locations in North and South America.
    /// </summary>
    TheAmericas,

    /// <summary>
    ///     P2P locations.
    /// </summary>
    P2P,

    /// <summary>
    ///     All virtual locations.
    /// </summary>
    Virtual,

    /// <summary>
    ///     All physical locations.
    /// </summary>
    Physical,

    /// <summary>
    ///     Static IP locations.
    /// </summary>
    StaticIp
}
