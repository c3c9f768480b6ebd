/*
 * Pairs a label with an optional number, Value being null unless set.
 */
namespace Calvelix.Common.Notifications.CustomNotifications.Models
{
    public record AnalyticsModel
    {
        public required string Label { get; init; }
        public int? Value { get; init; } = null;
    }
}
