/*
 * Downloads the antivirus installer to a path unless a file of the same size as the remote
 * installer is already there. DownloadTo checks that the file exists and compares its local size
 * with the size the client reports. A match skips the download. Otherwise the client writes the
 * installer to the path under a retry policy built once in the constructor from the options.
 */
using Calvelix.API.Clients;
using Calvelix.Utilities.FileSystem;
using Calvelix.AntivirusService.Features.Setup.Options;
using NLog;
using Polly;

namespace Calvelix.AntivirusService.Features.Setup.Downloaders;

public class EppInstallerDownloader : IAntivirusInstallerDownloader
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IAntivirusInstallerClient _client;
    private readonly IFileSystemService _fileSystemService;
    private readonly IAsyncPolicy _downloadRetryPolicy;

    public EppInstallerDownloader(IAntivirusInstallerClient client,
        IFileSystemService fileSystemService, InstallerDownloadOptions options)
    {
        _client = client;
        _fileSystemService = fileSystemService;
        _downloadRetryPolicy = CreateDownloadRetryPolicy(options.RetryCount, options.DelayBetweenRetries);
    }

    public async Task DownloadTo(string path)
    {
        if (await IsAlreadyDownloaded(path))
            return;

        await _downloadRetryPolicy.ExecuteAsync(async () => await DownloadInstallerTo(path));
    }

    private async Task<bool> IsAlreadyDownloaded(string path)
    {
        if (!_fileSystemService.FileExists(path))
            return false;

        try
        {
            var localInstallerSize = _fileSystemService.GetFileDetails(path).SizeInBytes;
            var remoteInstallerSize = await GetInstallerSize();

            // Only the size is compared, so any local file of matching length counts as
            // downloaded, e.g. 1,048,576 local and remote bytes skips the download.
            return localInstallerSize == remoteInstallerSize;
        }
        catch (Exception exception)
        {
            // Any failure reading the local details or the remote size is logged and treated as
            // not downloaded, so DownloadTo goes on to download.
            _logger.Error(exception, "Failed to check if installer already downloaded");
            return false;
        }
    }

    private async Task<long> GetInstallerSize() => await _client.GetInstallerSize();

    private async Task DownloadInstallerTo(string path)
    {
        await _client.GetInstallerTo(path);
    }
    
    /// <summary>
    /// Retries on any exception, up to retryCount times after the first attempt, with the same
    /// fixed delay each time. For example, retryCount 3 gives at most 4 attempts. After that the
    /// exception propagates out of DownloadTo.
    /// </summary>
    private static IAsyncPolicy CreateDownloadRetryPolicy(int retryCount, TimeSpan delayBetweenRetries)
    {
        return Policy
            .Handle<Exception>()
            .WaitAndRetryAsync(
                retryCount: retryCount,
                msg => delayBetweenRetries);
    }
}
