/*
 * Lists four API access modes, with Standard as value 0 and the default.
 */
namespace Calvelix.Domain.Resiliency
{
    public enum RestrictedApiMode
    {
        Standard,
        Ptr,
        TimeDomain,
        TimeProxy,
    }
}
