/*
 * Names the updater channels as string constants and reports which of them have their own change
 * log file.
 */
using System;

namespace Calvelix.Domain.Updates
{
    public static class UpdaterChannels
    {
        public const string Default = "default";
        public const string Stable = "stable";
        public const string Stable64 = "stable64";
        public const string Legacy = "legacy";
        public const string Company = "company";
        public const string Beta = "beta";

        /// <summary>
        /// The comparison ignores case, so "BETA" matches; Default and Company give false, and a
        /// null argument throws because Equals is called on it.
        /// </summary>
        public static bool IsChannelHasSpecificChangeLogFile(string updaterChannel)
        {
            return updaterChannel.Equals(Stable, StringComparison.OrdinalIgnoreCase) ||
                   updaterChannel.Equals(Stable64, StringComparison.OrdinalIgnoreCase) ||
                   updaterChannel.Equals(Legacy, StringComparison.OrdinalIgnoreCase) ||
                   updaterChannel.Equals(Beta, StringComparison.OrdinalIgnoreCase);
        }
    }
}
