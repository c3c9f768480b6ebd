using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Calvelix.Update.Internals
{
    internal class SetupDownloader : ISetupDownloader
    {
        private readonly HttpClient _httpClient;

        public SetupDownloader(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task DownloadAsync(Uri setupUrl, string setupFilePath)
        {
            // The folder is created first because File.Create fails when it is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(setupFilePath));

            // ResponseHeadersRead streams the body into the file instead of buffering it all in
            // memory.
            using (var response = await _httpClient.GetAsync(setupUrl, HttpCompletionOption.ResponseHeadersRead))
            {
                // This throws before the file is created, so a failed request leaves an earlier
                // file at that path untouched.
                response.EnsureSuccessStatusCode();

                using (var file = File.Create(setupFilePath))
                {
                    await response.Content.CopyToAsync(file);
                }
            }
        }
    }
}
