/*
 * Memberless record; since it carries no data, only its type tells instances apart.
 */
namespace Calvelix.Domain.Analytics.Sessions.Events;

public record DnsResolutionAttempt;
