/*
 * Parameterless record for an unexpected disconnect; it carries no data, so all instances compare
 * equal.
 */
namespace Calvelix.Domain.Analytics.Sessions.Events
{
    public record UnexpectedDisconnect();
}
