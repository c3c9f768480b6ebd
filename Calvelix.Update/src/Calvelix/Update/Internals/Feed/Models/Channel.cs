using System;
using System.Collections.Generic;

namespace Calvelix.Update.Internals.Feed.Models
{
    public class Channel
    {
        public string Name { get; set; }

        /// <summary>
        /// Users below this version get the newest release as a required update.
        /// </summary>
        public Version MinimumReleaseVersion { get; set; }

        public IList<Release> Releases { get; set; } = new List<Release>();
    }
}
