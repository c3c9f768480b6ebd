/*
 * Two kill switch modes with explicit values; Soft is zero and therefore the default.
 */
namespace Calvelix.Domain.VPN
{
    public enum KillSwitchOptions
    {
        Soft = 0,
        Strict = 1
    }
}
