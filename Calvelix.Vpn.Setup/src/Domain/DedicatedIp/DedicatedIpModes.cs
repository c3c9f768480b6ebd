/*
 * Two modes; Anonymous is 0 and therefore the enum's default.
 */
namespace Calvelix.Domain.DedicatedIp
{
    public enum DedicatedIpModes
    {
        Anonymous,
        NonAnonymous
    }
}
