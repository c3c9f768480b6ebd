/*
 * Snake_case string identifiers for DNS errors, one for each member of the DnsError enum by name.
 */
namespace Calvelix.Domain.DnsService
{
    public static class DnsErrorId
    {
        public const string ZeroResultsResolved = "zero_results_resolved";
        public const string AccessDenied = "access_denied";
        public const string Unknown = "unknown";
    }
}
