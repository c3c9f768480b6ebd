/*
 * Data-free event that signals protection statistics should be refreshed.
 */
namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

public record ProtectionStatisticsRefreshRequested : Calvelix.Messaging.IEvent;
