/*
 * Converts API notifications into domain notifications. Each one must first pass the mandatory
 * filter on its payload conditions. Survivors are copied field by field, with their feature
 * filters parsed from the same payload.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Infrastructure.NotificationCenter.Filtering;
using Calvelix.Infrastructure.NotificationCenter.Parsing;
using Calvelix.Utilities;
using InAppNotificationApi = Calvelix.API.NotificationCenter.Models.InAppNotification;

namespace Calvelix.Infrastructure.NotificationCenter.Mapping
{
    public class InAppNotificationMapper : IInAppNotificationMapper
    {
        private readonly INotificationCenterMandatoryFilter _mandatoryFilter;

        public InAppNotificationMapper(INotificationCenterMandatoryFilter mandatoryFilter)
        {
            _mandatoryFilter = mandatoryFilter;
        }

        public List<InAppNotification> Map(IEnumerable<InAppNotificationApi> inAppNotifications)
        {
            // A null input yields an empty list, not null. Where runs before Select, so rejected
            // notifications are never constructed. ToList makes the filtering and mapping happen
            // here, once per call.
            return inAppNotifications == null ? new List<InAppNotification>()
                : inAppNotifications
                    .Where(notification => _mandatoryFilter.GoesThroughAllFilters(notification.CustomPayload))
                    .Select(notification => new InAppNotification(notification.MessageId, notification.MetaData.Title, notification.MetaData.Subtitle,
                        notification.CreationDate.ConvertUnixTimestampInMillisecondsToDateTime(),
                        notification.ExpirationDate.ConvertUnixTimestampInMillisecondsToDateTime(),
                        notification.Content.HtmlContent, FeatureFiltersParser.Parse(notification.CustomPayload), notification.IsRead))
                    .ToList();
        }
    }
}
