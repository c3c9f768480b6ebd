/*
 * Categories of DNS failure; DnsException uses Unknown when none is given.
 */
namespace Calvelix.Infrastructure.Networking.DnsService.Models;

public enum DnsError
{
    Unknown,
    ZeroResultsResolved,
    EmptyAnswer,
    AccessDenied
}
