/*
 * Web exclusion target kinds, implicitly numbered Url=0 through IPv4=3 in declaration order.
 */
namespace TelleRen.Persistence.Contracts.Exclusions;

public enum WebExclusionType
{
    Url,
    Domain,
    Subdomain,
    IPv4
}
