namespace Calvelix.SpeedTest;

/// <summary>
///     Region constants that hold keys that are already tranlated.
/// </summary>
public static class Regions
{
    /// <summary>
    ///     Europe region key.
    /// </summary>
    public const string Europe = "Europe";
    
    /// <summary>
    ///     AsiaPacific region key.
    /// </summary>
    public const string AsiaPacific = "Asia Pacific";
    
    /// <summary>
    ///     The Americas region key.
    /// </summary>
    public const string Americas = "The Americas";
}
