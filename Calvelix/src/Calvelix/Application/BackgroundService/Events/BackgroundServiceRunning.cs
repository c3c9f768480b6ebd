/*
 * Event record with no data, meaning the background service is running.
 */
namespace Calvelix.Application.BackgroundService.Events;

public record BackgroundServiceRunning;
