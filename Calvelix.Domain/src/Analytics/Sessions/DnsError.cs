/*
 * Enumerates DNS error kinds; Unknown comes first, so it has value zero and is the default.
 */
namespace Calvelix.Domain.Analytics.Sessions
{
    public enum DnsError
    {
        Unknown,
        ZeroResultsResolved,
        AccessDenied,
    }
}
