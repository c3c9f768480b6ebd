/*
 * Chooses which release, if any, a client should update to from a list of feed channels. The
 * user's channel is matched by name, with a channel named "default" as the fallback. The earliest
 * newer required release for the user's architecture wins if the rollout level and OS version
 * allow it. Otherwise the newest eligible release below that required one is offered, but only if
 * it is newer than the user's version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Update.Internals.Feed.Models;
using Calvelix.Update.Internals.Utility;

namespace Calvelix.Update.Internals
{
    public static class UpdateFinder
    {
        /// <summary>
        /// Rejects null versions before searching, then wraps whatever FindUpdate returns.
        /// </summary>
        public static Option<Update> Find(
            IList<Channel> channels,
            string userChannel,
            int userUpdateLevel,
            Version userReleaseVersion,
            Version userOsVersion,
            bool isArm64)
        {
            Guard.NotNull(userReleaseVersion, nameof(userReleaseVersion));
            Guard.NotNull(userOsVersion, nameof(userOsVersion));

            var metadata = FindUpdate(channels, userChannel, userUpdateLevel, userReleaseVersion, userOsVersion, isArm64);
            return Option<Update>.Some(metadata);
        }

        private static Update FindUpdate(IList<Channel> channels, string userChannel, int userUpdateLevel, Version userReleaseVersion, Version userOsVersion, bool isArm64)
        {
            // Names match case-insensitively. If several channels share a name, the first one
            // wins.
            var channel = channels.FirstOrDefault(c => c.Name.EqualsIgnoringCase(userChannel));
            if (channel == null)
            {
                channel = channels.FirstOrDefault(c => c.Name.EqualsIgnoringCase("default"));
            }

            if (channel == null)
            {
                return null;
            }

            // Takes the lowest-versioned required release above the user's version, so
            // intermediate mandatory steps are not skipped.
            var earliestRequiredRelease = channel.Releases
                .Where(x => x.IsRequired && x.Version > userReleaseVersion && (isArm64 ? x.IsArm64Available() : x.IsX86Available()))
                .OrderBy(x => x.Version)
                .FirstOrDefault();

            // For example, a required release with UserPercentageAllowed 30 fails for
            // userUpdateLevel 50, and the search falls through to normal releases.
            if (CanBeReleased(earliestRequiredRelease, userUpdateLevel, userOsVersion))
            {
                return new Update(UpdateType.Required, earliestRequiredRelease);
            }

            // Capping candidates below a blocked required release keeps users from jumping past
            // it.
            var releases = earliestRequiredRelease == null
                ? channel.Releases :
                channel.Releases.Where(x => x.Version < earliestRequiredRelease.Version);

            var availableRelease = GetSupportedReleases(releases, userUpdateLevel, userOsVersion, isArm64)
                .OrderByDescending(r => r.Version)
                .FirstOrDefault();

            if (availableRelease == null || availableRelease.Version <= userReleaseVersion)
            {
                return null;
            }

            // For example, a channel MinimumReleaseVersion of 2.0 and a user on 1.5 turns an
            // ordinary release into a required update.
            var updateType = channel.MinimumReleaseVersion > userReleaseVersion ? UpdateType.Required : UpdateType.Normal;
            return new Update(updateType, availableRelease);
        }

        private static IEnumerable<Release> GetSupportedReleases(IEnumerable<Release> releases, int userUpdateLevel, Version userOsVersion, bool isArm64)
        {
            // A user passes the rollout gate when their level is at most UserPercentageAllowed, so
            // an allowance of 20 admits levels 0 through 20.
            var supportedReleases = releases.Where(r => r.UserPercentageAllowed >= userUpdateLevel && userOsVersion >= r.MinimumOsVersion);

            return !isArm64 ? 
                supportedReleases.Where(x => x.IsX86Available()) : 
                supportedReleases.Where(x => x.IsArm64Available());
        }

        /// <summary>
        /// Applies the same rollout and OS checks as GetSupportedReleases without the architecture
        /// check, which the caller already applied. A null release yields false.
        /// </summary>
        private static bool CanBeReleased(Release release, int userUpdateLevel, Version userOsVersion)
        {
            if (release == null)
            {
                return false;
            }

            return release.UserPercentageAllowed >= userUpdateLevel && release.MinimumOsVersion <= userOsVersion;
        }
    }
}
