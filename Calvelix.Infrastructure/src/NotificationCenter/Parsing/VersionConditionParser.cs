/*
 * Parses a condition string such as ">=2.1.3" into a VersionCondition holding the version and a
 * comparison function. The whole string is first checked against an anchored pattern. Two
 * unanchored regexes then extract the operator prefix and the numeric version separately. Every
 * failure, whether a pattern mismatch or an exception, becomes a failed Result with an empty
 * message instead of an exception.
 */
using System;
using System.Text.RegularExpressions;
using Calvelix.Infrastructure.NotificationCenter.Filtering;
using Calvelix.Domain.Functional;
using NLog;
using Calvelix.Utilities.Comparers;
using Calvelix.Utilities.Parsing;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.NotificationCenter.Parsing
{
    public static partial class VersionConditionParser
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private static readonly ShortenedVersionComparer _versionComparer = new ShortenedVersionComparer();

        public static Result<VersionCondition> ParseVersionCondition(string condition)
        {
            try
            {
                // Validation must run first, because the later regexes are unanchored and would
                // pull values out of malformed text. A null condition makes IsMatch throw, and the
                // catch turns that into a failed Result.
                if (!IsVersionConditionPatternValid(condition))
                {
                    return Result.Fail<VersionCondition>("");
                }

                var comparisonOperation = ParseFunc(condition);

                return Result.Ok(new VersionCondition(ParseVersion(condition), comparisonOperation));
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to parse version condition.");
                return Result.Fail<VersionCondition>("");
            }
        }

        private static bool IsVersionConditionPatternValid(string condition)
            => GetVersionConditionPatternRegex().IsMatch(condition);

        private static Version ParseVersion(string condition)
        {
            // A missing Minor or Build group comes back as an empty string and becomes 0, so "<3"
            // yields version 3.0.0.
            int ParseNum(GroupCollection matchGroups, string groupName)
            {
                string val = matchGroups[groupName].Value;
                return !string.IsNullOrEmpty(val) ? val.ToInt() : 0;
            }

            var matches = GetVersionRegex().Match(condition).Groups;
            return new Version(ParseNum(matches, "Major"), ParseNum(matches, "Minor"), ParseNum(matches, "Build"));
        }

        /// <summary>
        /// Validation guarantees that any operator sits at the start, so this match begins there.
        /// For "5.2" it matches the empty string, and that empty string is what
        /// StringToComparisonOperation receives.
        /// </summary>
        private static Func<Version, Version, bool> ParseFunc(string condition)
            => StringToComparisonOperation.Convert(GetConditionRegex().Match(condition).Value, _versionComparer);

        // Regexes

        [GeneratedRegex("^((?:<|>)=?)?(?<Major>\\d+)(.(?<Minor>\\d+))?(.(?<Build>\\d+))?$")]
        private static partial Regex GetVersionConditionPatternRegex();
        
        /// <summary>
        /// In these patterns '.' is unescaped, so any single character separates the parts: "1-2"
        /// passes validation and parses as 1.2.0.
        /// </summary>
        [GeneratedRegex("(?<Major>\\d+)(.(?<Minor>\\d+))?(.(?<Build>\\d+))?")]
        private static partial Regex GetVersionRegex();
        
        [GeneratedRegex("((?:<|>)=?)?")]
        private static partial Regex GetConditionRegex();
    }
}
