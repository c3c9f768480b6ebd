/*
 * Holds a release's version, which must not be null, plus a title and description that can be set
 * after construction.
 */
using Calvelix.Update.Internals.Utility;
using System;

namespace Calvelix.Update
{
    public class ReleaseInfo
    {
        public ReleaseInfo(Version version)
        {
            Guard.NotNull(version, nameof(version));

            Version = version;
        }

        public Version Version { get; }

        public string Title { get; set; }

        public string Description { get; set; }
    }
}
