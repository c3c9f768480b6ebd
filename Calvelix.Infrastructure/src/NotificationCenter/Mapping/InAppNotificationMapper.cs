/*
 * Converts notifications from the API model into domain notifications, keeping only those whose
 * custom payload passes the mandatory filter.
 */
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Infrastructure.NotificationCenter.Filtering;
using Calvelix.Infrastructure.NotificationCenter.Parsing;
using Calvelix.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Infrastructure.NotificationCenter.Mapping
{
    public class InAppNotificationMapper : IInAppNotificationMapper
    {
        private readonly INotificationCenterMandatoryFilter _mandatoryFilter;

        public InAppNotificationMapper(INotificationCenterMandatoryFilter mandatoryFilter)
        {
            _mandatoryFilter = mandatoryFilter;
        }

        public List<InAppNotification> Map(IEnumerable<API.NotificationCenter.Models.InAppNotification> inAppNotifications)
        {
            // A null input maps to an empty list, so callers always get a list back.
            if (inAppNotifications == null)
            {
                return new List<InAppNotification>();
            }

            // Filtering runs before mapping, so rejected notifications are never converted, and
            // ToList runs the query once while keeping the source order. Creation and expiration
            // dates are converted from Unix milliseconds to DateTime, and feature filters are
            // parsed from the same custom payload that the filter checked.
            return inAppNotifications.Where(x => _mandatoryFilter.GoesThroughAllFilters(x.CustomPayload))
                .Select(x => new InAppNotification(
                    x.MessageId,
                    x.MetaData.Title,
                    x.MetaData.Subtitle,
                    x.CreationDate.ConvertUnixTimestampInMillisecondsToDateTime(),
                    x.ExpirationDate.ConvertUnixTimestampInMillisecondsToDateTime(),
                    x.Content.HtmlContent,
                    FeatureFiltersParser.Parse(x.CustomPayload),
                    x.IsRead)).ToList();
        }
    }
}
