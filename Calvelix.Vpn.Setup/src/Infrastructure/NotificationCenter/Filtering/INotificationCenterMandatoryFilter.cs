/*
 * Declares a bool test of an InAppNotificationCustomPayload against a set of filters.
 */
using Calvelix.API.NotificationCenter.Models;

namespace Calvelix.Infrastructure.NotificationCenter.Filtering
{
    public interface INotificationCenterMandatoryFilter
    {
        bool GoesThroughAllFilters(InAppNotificationCustomPayload payload);
    }
}
