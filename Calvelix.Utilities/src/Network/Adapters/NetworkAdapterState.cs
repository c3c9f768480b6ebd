/*
 * Lists adapter states; Unknown is first and so the default value.
 */
namespace Calvelix.Utilities.Network.Adapters;

public enum NetworkAdapterState
{
    Unknown,

    Up,
    Testing,
    Dormant,
    LowerLayerDown,

    NotFound,
    Down,
    EmptyId
}
