/*
 * Turns the downloaded feed into a public list of releases for one channel. It downloads the whole
 * feed, picks the first channel whose name matches ignoring case, and copies version, title and
 * description of each release in feed order.
 */
using Calvelix.Update.Internals.Feed;
using Calvelix.Update.Internals.Feed.Models;
using Calvelix.Update.Internals.Utility;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Update.Internals
{
    internal class ReleaseHistoryDownloader
    {
        private readonly IFeedDownloader _feedDownloader;

        public ReleaseHistoryDownloader(IFeedDownloader feedDownloader)
        {
            _feedDownloader = feedDownloader;
        }

        public async Task<IList<ReleaseInfo>> GetReleases(string updateChannel)
        {
            var channels = await _feedDownloader.DownloadAsync();
            var channel = FindChannel(channels, updateChannel);

            var releaseInfos = new List<ReleaseInfo>();
            // An unknown channel gives an empty list, not null, so callers can enumerate the
            // result without a check.
            if (channel == null)
            {
                return releaseInfos;
            }

            foreach (var release in channel.Releases)
            {
                var releaseInfo = new ReleaseInfo(release.Version)
                {
                    Title = release.Title,
                    Description = release.Description
                };

                releaseInfos.Add(releaseInfo);
            }

            return releaseInfos;
        }

        /// <summary>
        /// FirstOrDefault means that if two channels differ only in case, the first one in the feed
        /// wins.
        /// </summary>
        private static Channel FindChannel(IEnumerable<Channel> channels, string userChannel) =>
            channels.FirstOrDefault(c => c.Name.EqualsIgnoringCase(userChannel));
    }
}
