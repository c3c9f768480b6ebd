using System;

namespace Calvelix.Update.Internals.Feed.Models
{
    public class Release
    {
        public Version Version { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public bool IsRequired { get; set; }

        /// <summary>
        /// Highest user update level (0-100) that is offered this release.
        /// </summary>
        public int UserPercentageAllowed { get; set; }

        public Version MinimumOsVersion { get; set; }

        /// <summary>
        /// The x86/x64 setup; null when the release has none.
        /// </summary>
        public ReleaseSetup Update { get; set; }

        /// <summary>
        /// The Arm64 setup; null when the release has none.
        /// </summary>
        public ReleaseSetup UpdateArm64 { get; set; }

        public bool IsX86Available() => Update?.Url != null;

        public bool IsArm64Available() => UpdateArm64?.Url != null;
    }
}
