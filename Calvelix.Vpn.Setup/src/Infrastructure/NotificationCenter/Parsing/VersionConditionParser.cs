/*
 * Parses a condition string into a VersionCondition using the regular expressions in
 * VersionConditionFormat. One expression decides whether the text is accepted, one extracts the
 * operator text, and one captures the major, minor and patch numbers. The operator text becomes a
 * comparison delegate built with ShortenedVersionComparer. Outcomes are wrapped in Result, so
 * callers test Success instead of catching exceptions.
 */
using System;
using System.Text.RegularExpressions;
using NLog;
using Calvelix.Domain.Functional;
using Calvelix.Infrastructure.NotificationCenter.Filtering;
using Calvelix.Utilities;
using Calvelix.Utilities.Comparers;
using Calvelix.Utilities.Parsing;

namespace Calvelix.Infrastructure.NotificationCenter.Parsing
{
    public static class VersionConditionParser
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private static readonly ShortenedVersionComparer _shortenedVersionComparer = new ShortenedVersionComparer();

        public static Result<VersionCondition> ParseVersionCondition(string condition)
        {
            // Any exception thrown while matching or building the version, including a null
            // condition reaching Regex, is logged and turned into a failed result.
            try
            {
                if (!ValidateCondition(condition))
                {
                    return Result.Fail<VersionCondition>("");
                }

                var comparisonOperation = GetComparisonOperationFromCondition(condition);
                var version = GetVersionFromCondition(condition);
                return Result.Ok(new VersionCondition(version, comparisonOperation));
            }
            catch (Exception e)
            {
                _logger.Error(e, "Version condition is invalid");
                return Result.Fail<VersionCondition>("");
            }
        }

        private static bool ValidateCondition(string condition) =>
            Regex.IsMatch(condition, VersionConditionFormat.CONDITION_FORMAT);

        private static Version GetVersionFromCondition(string condition)
        {
            var groups = Regex.Match(condition, VersionConditionFormat.VERSION_FORMAT).Groups;
            // The three captures become Version(major, minor, build), and any part without a
            // capture becomes zero through GetNumber.
            return new Version(GetNumber(groups, VersionConditionFormat.MAJOR_KEY),
                GetNumber(groups, VersionConditionFormat.MINOR_KEY),
                GetNumber(groups, VersionConditionFormat.PATCH_KEY));
        }

        private static Func<Version, Version, bool> GetComparisonOperationFromCondition(string condition) =>
            StringToComparisonOperation.Convert<Version>(
                Regex.Match(condition, VersionConditionFormat.OPERATOR_FORMAT).Value,
                _shortenedVersionComparer);

        internal static int GetNumber(GroupCollection groups, string key)
        {
            // A group with no capture has an empty Value, so 0 is returned. For example, if only a
            // major of "3" is captured, the version built is 3.0.0.
            var number = groups[key].Value;
            if (!string.IsNullOrEmpty(number))
            {
                return number.ToInt();
            }

            return 0;
        }
    }
}
