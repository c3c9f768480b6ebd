/*
 * Downloads the antivirus installer from the configured address into a local file. It can also
 * read the installer's size from a HEAD request, which returns headers without the body.
 */
using Calvelix.API.Clients;
using Calvelix.API.Options;

namespace Calvelix.API;

public class EppInstallerClient : IAntivirusInstallerClient
{
    private readonly HttpClient _client;
    private readonly EppInstallerDownloadOptions _options;

    public EppInstallerClient(HttpClient httpClient,
        EppInstallerDownloadOptions options)
    {
        _client = httpClient;
        _options = options;
    }

    public async Task GetInstallerTo(string path)
    {
        await using var downloadStream = await _client.GetStreamAsync(_options.DownloadUrl);
        // FileMode.Create overwrites any existing file at path, and both streams are disposed when
        // the method returns.
        await using var fileStream = new FileStream(path, FileMode.Create);

        await downloadStream.CopyToAsync(fileStream);
    }

    public async Task<long> GetInstallerSize()
    {
        var response = await _client.SendAsync(new HttpRequestMessage(HttpMethod.Head, _options.DownloadUrl));

        response.EnsureSuccessStatusCode();

        // A missing Content-Length raises ArgumentException, so an unknown size never comes back
        // as zero.
        return response.Content.Headers.ContentLength ??
               throw new ArgumentException("Content-Length header is missing or invalid.");
    }
}
