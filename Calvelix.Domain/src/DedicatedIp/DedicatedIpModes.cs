/*
 * The two dedicated IP modes, anonymous and non-anonymous; Anonymous is the default value.
 */
namespace Calvelix.Domain.DedicatedIp;

public enum DedicatedIpModes
{
    Anonymous,
    NonAnonymous
}
