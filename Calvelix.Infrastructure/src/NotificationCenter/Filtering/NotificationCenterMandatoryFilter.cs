/*
 * Decides whether an in-app notification's custom payload conditions fit this app and machine. A
 * payload with no conditions passes. Otherwise the app version, operating system name and Windows
 * version conditions must all pass, checked in that order and stopping at the first failure.
 * Version conditions are stripped of whitespace, parsed by VersionConditionParser and compared
 * with the version from the matching provider, and a condition that fails to parse rejects the
 * notification.
 */
using System;
using Calvelix.API.NotificationCenter.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.AppVersion;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Infrastructure.NotificationCenter.Parsing;

namespace Calvelix.Infrastructure.NotificationCenter.Filtering
{
    public class NotificationCenterMandatoryFilter : INotificationCenterMandatoryFilter
    {
        private readonly IWindowsVersionProvider _windowsVersionProvider;
        private readonly IAppVersionProvider _appVersionProvider;

        public NotificationCenterMandatoryFilter(IWindowsVersionProvider windowsVersionProvider, IAppVersionProvider appVersionProvider)
        {
            _windowsVersionProvider = windowsVersionProvider;
            _appVersionProvider = appVersionProvider;
        }

        public bool GoesThroughAllFilters(InAppNotificationCustomPayload payload)
        {
            // A null payload and a payload without conditions both pass every filter.
            var conditions = payload?.Conditions;

            if (conditions == null)
            {
                return true;
            }

            return IsSuitableAppVersion(conditions.AppVersion) &&
                   IsSuitableOs(conditions.OperatingSystem) &&
                   IsSuitableOsVersion(conditions.OperatingSystemVersion);
        }

        private static bool IsSuitableOs(string condition)
        {
            // A missing OS condition passes; any other value must match Windows, ignoring
            // whitespace.
            return condition == null || condition.EqualsIgnoringWhitespace("Windows");
        }

        private bool IsSuitableAppVersion(string condition)
        {
            var appVersion = _appVersionProvider.GetVersionInfo().Version;
            // An unknown app version rejects the notification even when no app version condition
            // is set, since this null check runs before IsSuitableVersion is reached.
            return appVersion != null && IsSuitableVersion(condition, appVersion);
        }

        private bool IsSuitableOsVersion(string condition)
        {
            var windowsVersion = _windowsVersionProvider.GetVersion();
            return IsSuitableVersion(condition, windowsVersion);
        }

        private static bool IsSuitableVersion(string condition, Version versionToCompare)
        {
            // A missing condition passes whatever the version is.
            if (condition == null)
            {
                return true;
            }

            var conditionParseResult = VersionConditionParser.ParseVersionCondition(condition.RemoveWhitespace());

            if (!conditionParseResult.Success)
            {
                return false;
            }

            var versionCondition = conditionParseResult.Value;
            // The version from the parsed condition is the first argument and the local version
            // the second; the parsed operation decides which way they are compared.
            return versionCondition.ComparisonOperation.Invoke(versionCondition.Version, versionToCompare);
        }
    }
}
