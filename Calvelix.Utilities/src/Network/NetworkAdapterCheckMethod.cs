/*
 * Declares a two-member enum; Default is 0 and Optimized is 1.
 */
namespace Calvelix.Utilities.Network;

public enum NetworkAdapterCheckMethod
{
    /// <summary>
    /// As value 0, Default is what an unassigned field of this type holds.
    /// </summary>
    Default,
    Optimized
}
