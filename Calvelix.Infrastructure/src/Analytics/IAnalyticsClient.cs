/*
 * Sends one analytics event, described by an EventData, asynchronously.
 */
using Calvelix.Infrastructure.Analytics.Models;

namespace Calvelix.Infrastructure.Analytics;

public interface IAnalyticsClient
{
    Task TriggerEvent(EventData eventData);
}
