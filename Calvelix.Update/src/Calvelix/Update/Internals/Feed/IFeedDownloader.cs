using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Update.Internals.Feed.Models;

namespace Calvelix.Update.Internals.Feed
{
    public interface IFeedDownloader
    {
        /// <summary>
        /// Returns every channel in the feed, and callers pick the channel themselves.
        /// </summary>
        Task<IList<Channel>> DownloadAsync();
    }
}
