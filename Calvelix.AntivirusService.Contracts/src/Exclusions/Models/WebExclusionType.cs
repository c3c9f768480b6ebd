/*
 * Kinds of web exclusion address, numbered 0 to 3 in declaration order.
 */
namespace Calvelix.AntivirusService.Contracts.Exclusions.Models;

public enum WebExclusionType {
    Url,
    Domain,
    SubDomain,
    IPv4
}
