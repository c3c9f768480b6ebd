using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Calvelix.Update.Internals.Feed.Models;

namespace Calvelix.Update.Internals.Feed
{
    /// <summary>
    /// Reads the update feed: a JSON array of channels, each with its releases.
    /// </summary>
    internal class FeedDownloader : IFeedDownloader
    {
        /// <summary>
        /// Matching is case-insensitive so lowercase feed keys still bind, and one static instance
        /// is reused for every call.
        /// </summary>
        private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        private readonly HttpClient _httpClient;
        private readonly string _feedUrl;

        public FeedDownloader(HttpClient httpClient, string feedUrl)
        {
            _httpClient = httpClient;
            _feedUrl = feedUrl;
        }

        public async Task<IList<Channel>> DownloadAsync()
        {
            var json = await _httpClient.GetStringAsync(_feedUrl);

            // A JSON null body yields an empty list rather than null, while HTTP failures surface
            // as exceptions.
            return JsonSerializer.Deserialize<List<Channel>>(json, _jsonOptions) ?? new List<Channel>();
        }
    }
}
