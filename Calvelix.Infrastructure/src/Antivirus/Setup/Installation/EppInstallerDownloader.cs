/*
 * Downloads the antivirus installer to a given path unless a file of the expected size is already
 * there. The check compares the local file size with the size reported by the installer client,
 * and any failure during that check counts as not downloaded. The download runs under a Polly
 * policy, built in the constructor, that retries after any exception with a fixed delay between
 * attempts.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Polly;
using Calvelix.API.Clients;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.Infrastructure.Antivirus.Setup.Installation;

public class EppInstallerDownloader : IAntivirusInstallerDownloader
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IAntivirusInstallerClient _client;
    private readonly IEnvironment _environment;
    private readonly IFileSystemService _fileSystemService;
    private readonly IAsyncPolicy _downloadRetryPolicy;

    public EppInstallerDownloader(
        IAntivirusInstallerClient client,
        IEnvironment environment,
        IFileSystemService fileSystemService,
        InstallerDownloadOptions options)
    {
        _client = client;
        _environment = environment;
        _fileSystemService = fileSystemService;
        _downloadRetryPolicy = CreateDownloadRetryPolicy(options.RetryCount, options.DelayBetweenRetries);
    }

    public async Task DownloadTo(string path)
    {
        if (await IsAlreadyDownloaded(path))
        {
            return;
        }

        // Only the download is retried; the size check above runs once.
        await _downloadRetryPolicy.ExecuteAsync(async () => { await DownloadInstallerTo(path); });
    }

    /// <summary>
    /// Returns true only when the file exists and its byte count equals the size the client
    /// reports. An exception from either size lookup is logged, and the file is downloaded again.
    /// </summary>
    private async Task<bool> IsAlreadyDownloaded(string path)
    {
        if (!_fileSystemService.FileExists(path))
        {
            return false;
        }

        try
        {
            var downloadedFileSizeInBytes = _fileSystemService.GetFileSizeInBytes(path);
            var actualFileSizeInBytes = await GetInstallerSize();
            return downloadedFileSizeInBytes == actualFileSizeInBytes;
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to check if installer already downloaded");
            return false;
        }
    }

    private async Task<long> GetInstallerSize()
    {
        return await _client.GetInstallerSize();
    }

    private async Task DownloadInstallerTo(string path)
    {
        await _client.GetInstallerTo(path);
    }

    /// <summary>
    /// With retryCount 3 there are up to four attempts, with delayBetweenRetries before each retry.
    /// If the last attempt fails, its exception is thrown out of DownloadTo.
    /// </summary>
    private static IAsyncPolicy CreateDownloadRetryPolicy(int retryCount, TimeSpan delayBetweenRetries)
    {
        return Policy
            .Handle<Exception>()
            .WaitAndRetryAsync(retryCount, _ => delayBetweenRetries);
    }
}
