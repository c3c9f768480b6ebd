/*
 * Makes a single check of whether an API notification payload passes every mandatory filter.
 */
using Calvelix.API.NotificationCenter.Models;

namespace Calvelix.Infrastructure.NotificationCenter.Filtering;

public interface INotificationCenterMandatoryFilter
{
    bool GoesThroughAllFilters(InAppNotificationCustomPayload payload);
}
