using System;

namespace Calvelix.Update.Internals.Feed.Models
{
    public class ReleaseSetup
    {
        public Uri Url { get; set; }

        public string Arguments { get; set; }

        /// <summary>
        /// It defaults to options that skip both the length and the hash check.
        /// </summary>
        public ReliabilityOptions ReliabilityOptions { get; set; } = new ReliabilityOptions();
    }
}
