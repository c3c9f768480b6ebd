/*
 * Reads the per-feature state conditions of a notification payload into a
 * NotificationCenterFeatureFilters object, translating each textual state into a FeatureState
 * value.
 */
using System;
using Calvelix.API.NotificationCenter.Models;
using Calvelix.Domain.Features;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.NotificationCenter.Parsing
{
    public static class FeatureFiltersParser
    {
        public static NotificationCenterFeatureFilters Parse(InAppNotificationCustomPayload payload)
        {
            var conditions = payload?.Conditions;
            // With no conditions, no filter object is built and the caller gets null.
            if (conditions == null)
            {
                return null;
            }

            return new NotificationCenterFeatureFilters(
                conditions.KillSwitch.ParseToFeatureState(),
                conditions.CleanWeb.ParseToFeatureState(),
                conditions.NoBorders.ParseToFeatureState(),
                conditions.AutoConnect.ParseToFeatureState(),
                conditions.IpRotator.ParseToFeatureState()
            );
        }

        private static FeatureState ParseToFeatureState(this string state)
        {
            // Null is handled before normalisation, so an absent condition maps to NotApplicable
            // rather than Unhandled.
            switch (state)
            {
                case null:
                    return FeatureState.NotApplicable;
            }

            // Matching ignores whitespace and case: " O n " becomes "on" and yields On, while an
            // empty string or any other word yields Unhandled.
            switch (state.RemoveWhitespace()?.ToLower())
            {
                case "on":
                    return FeatureState.On;
                case "off":
                    return FeatureState.Off;
                default:
                    return FeatureState.Unhandled;
            }
        }
    }
}
