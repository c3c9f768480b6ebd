/*
 * Marker event; the statistics reporting manager treats each one as a refresh trigger.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

public class RealtimeProtectionStatisticsRefreshRequested : IEvent {}
