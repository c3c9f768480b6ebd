using System.Globalization;
using Calvelix.API.NotificationCenter.Models;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.NotificationCenter.Parsing
{
    public static class FeatureFiltersParser
    {
        /// <summary>
        /// No payload or no conditions gives null, meaning no filters at all. A single missing
        /// condition gives NotApplicable for that feature.
        /// </summary>
        public static NotificationCenterFeatureFilters Parse(InAppNotificationCustomPayload payload)
        {
            InAppNotificationConditions conditions = payload?.Conditions;
            if (conditions == null)
            {
                return null;
            }
            // The argument order must match the constructor's parameter order.
            return new NotificationCenterFeatureFilters(ConvertValue(conditions.KillSwitch), ConvertValue(conditions.CleanWeb), ConvertValue(conditions.NoBorders), ConvertValue(conditions.AutoConnect), ConvertValue(conditions.IpRotator));
        }

        private static FeatureState ConvertValue(string value)
        {
            if (value == null)
            {
                return FeatureState.NotApplicable;
            }
            // Compared after removing whitespace and lower-casing, so "On" and " ON" both give On.
            // Any other text gives default(FeatureState).
            return value.RemoveWhitespace()?.ToLower(CultureInfo.InvariantCulture) switch
            {
                "on" => FeatureState.On, 
                "off" => FeatureState.Off, 
                _ => default, 
            };
        }
    }
}
