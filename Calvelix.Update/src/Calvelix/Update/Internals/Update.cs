/*
 * Read-only view of one feed release chosen as an update, pairing its update type with the
 * release's standard and ARM64 package details.
 */
using System;
using Calvelix.Update.Internals.Utility;
using Calvelix.Update.Internals.Feed.Models;
using Calvelix.Update.Internals.Feed;

namespace Calvelix.Update.Internals
{
    public sealed class Update
    {
        private readonly Release _release;

        public Update(UpdateType type, Release release)
        {
            Guard.NotNull(release, nameof(release));

            Type = type;
            _release = release;
        }

        public UpdateType Type { get; }
        public Version Version => _release.Version;
        public string Title => _release.Title;
        public string Description => _release.Description;
        public Uri SetupUrl => _release.Update.Url;
        /// <summary>
        /// The Arm properties read UpdateArm64 on every access, so they only make sense for
        /// releases that include an ARM64 package.
        /// </summary>
        public Uri ArmSetupUrl => _release.UpdateArm64.Url;
        public string Arguments => _release.Update.Arguments;
        public string ArmArguments => _release.UpdateArm64.Arguments;
        /// <summary>
        /// A length of 0 here makes SetupFileValidator skip the length check, and an empty hash
        /// skips the hash check.
        /// </summary>
        public int SetupFileLength => _release.Update.ReliabilityOptions.Length;
        public int ArmSetupFileLength => _release.UpdateArm64.ReliabilityOptions.Length;
        public string SetupFileHash => _release.Update.ReliabilityOptions.Hash;
        public string ArmSetupFileHash => _release.UpdateArm64.ReliabilityOptions.Hash;
    }
}
