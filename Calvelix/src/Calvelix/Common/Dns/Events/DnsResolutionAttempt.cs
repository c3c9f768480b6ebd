/*
 * Empty record, so any two instances of exactly this type compare equal.
 */
namespace Calvelix.Common.Dns.Events
{
    public record DnsResolutionAttempt
    {
    }
}
