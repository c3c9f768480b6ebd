namespace Calvelix.Utilities.Network.NativeTypes;

public enum OperationalStatus : uint
{
    /// <summary>
    /// Values match the native operational status codes, so they cannot be renumbered.
    /// </summary>
    Up = 1,

    Down = 2,

    Testing = 3,

    Unknown = 4,

    /// <summary>
    /// Windows reports this through "dormant".
    /// </summary>
    Dormant = 5,

    NotPresent = 6,

    LowerLayerDown = 7
}
