/*
 * Event with no data, published when a connection gets a positive rating.
 */
namespace Calvelix.Notifications.EngagementNotifications.Events;

public record ConnectionRatedPositively;
