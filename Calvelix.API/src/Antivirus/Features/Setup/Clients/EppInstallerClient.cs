using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Calvelix.API.Antivirus.Features.Setup.Options;
using Calvelix.API.Clients;

namespace Calvelix.API.Antivirus.Features.Setup.Clients;

/// <summary>
/// HTTP client for retrieving the EPP installer to the local path.
/// </summary>
public class EppInstallerClient : IAntivirusInstallerClient
{
    private readonly HttpClient _client;
    private readonly EppInstallerDownloadOptions _options;

    /// <summary>
    /// Initializes a new instance of the <see cref="EppInstallerClient"/> class.
    /// </summary>
    /// <param name="httpClient">The HTTP client.</param>
    /// <param name="options">The EPP installer download options.</param>
    public EppInstallerClient(HttpClient httpClient, EppInstallerDownloadOptions options)
    {
        _client = httpClient;
        _options = options;
    }

    /// <summary>
    /// Retrieves the installer into the local <paramref name="path"/>.
    /// </summary>
    /// <param name="path">The local path of the installer.</param>
    public async Task GetInstallerTo(string path)
    {
        // GetStreamAsync throws on a non-success status, so an error response body is never
        // written as the installer. The file is opened only after the response headers arrive, so
        // a failed request creates no file.
        await using Stream downloadStream = await _client.GetStreamAsync(_options.DownloadUrl);
        // FileMode.Create truncates any existing file at path. A copy that fails midway leaves a
        // partial installer there.
        await using FileStream fileStream = new FileStream(path, FileMode.Create);
        await downloadStream.CopyToAsync(fileStream);
    }
    
    /// <summary>
    /// Retrieves the installer size in bytes.
    /// </summary>
    public async Task<long> GetInstallerSize()
    {
        var requestMessage = new HttpRequestMessage(HttpMethod.Head, _options.DownloadUrl);
        // A HEAD request fetches only the headers, so the size is known without downloading the
        // installer.
        var response = await _client.SendAsync(requestMessage);
        response.EnsureSuccessStatusCode();

        // ContentLength is null when the server omits the header. This throws instead of reporting
        // a size of 0.
        return response.Content.Headers.ContentLength ?? throw new ArgumentException("Content-Length header is missing or invalid.");
    }
}
