/*
 * Decides whether a notification payload's conditions fit this installation. It checks the app
 * version, the operating system name and the operating system version in turn, and a payload
 * without conditions passes outright. Version conditions are text that VersionConditionParser
 * turns into a version and a comparison, which is then applied against the version the injected
 * provider reports. An absent individual condition counts as satisfied, while a version condition
 * that fails to parse rejects the notification.
 */
using System;
using Calvelix.API.NotificationCenter.Models;
using Calvelix.Infrastructure.NotificationCenter.Parsing;
using Calvelix.Utilities;
using Calvelix.Utilities.AppVersion;
using Calvelix.Utilities.OperatingSystem;

namespace Calvelix.Infrastructure.NotificationCenter.Filtering
{
    public class NotificationCenterMandatoryFilter : INotificationCenterMandatoryFilter
    {
        private readonly IWindowsVersionProvider _windowsVersionProvider;
        private readonly IAppVersionProvider _appVersionProvider;

        public NotificationCenterMandatoryFilter(IWindowsVersionProvider windowsVersionProvider,
            IAppVersionProvider appVersionProvider)
        {
            _windowsVersionProvider = windowsVersionProvider;
            _appVersionProvider = appVersionProvider;
        }

        public bool GoesThroughAllFilters(InAppNotificationCustomPayload payload)
        {
            // A null payload and a payload without conditions are handled alike; both yield true.
            var conditions = payload?.Conditions;
            if (conditions == null)
            {
                return true;
            }

            // The && chain short-circuits left to right, so once the app-version check fails,
            // neither OS check runs and the Windows version provider is not consulted.
            return IsAppVersionSatisfied(conditions.AppVersion) &&
                   IsOperatingSystemSatisfied(conditions.OperatingSystem) &&
                   IsOperatingSystemVersionSatisfied(conditions.OperatingSystemVersion);
        }

        private static bool IsOperatingSystemSatisfied(string operatingSystem) =>
            operatingSystem == null || operatingSystem.EqualsIgnoringWhitespace("windows");

        private bool IsAppVersionSatisfied(string condition)
        {
            var currentAppVersion = _appVersionProvider.GetVersion();
            // When the current app version is null the result is false, even if the payload has no
            // app-version condition at all.
            if (currentAppVersion != null)
            {
                return ValidateVersionCondition(condition, currentAppVersion);
            }

            return false;
        }

        private bool IsOperatingSystemVersionSatisfied(string condition)
        {
            var currentWindowsVersion = _windowsVersionProvider.GetVersion();
            return ValidateVersionCondition(condition, currentWindowsVersion);
        }

        private static bool ValidateVersionCondition(string condition, Version currentVersion)
        {
            if (condition != null)
            {
                // Whitespace is stripped first, so spaces inside the condition text never reach
                // the parser.
                var result = VersionConditionParser.ParseVersionCondition(condition.RemoveWhitespace());
                if (!result.Success)
                {
                    return false;
                }

                var versionCondition = result.Value;
                // Argument order matters: the condition's version goes first and the installed
                // version second.
                return versionCondition.ComparisonOperation(versionCondition.Version, currentVersion);
            }

            return true;
        }
    }
}
