using System.Threading;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.SpeedTest;

namespace Calvelix.SpeedTest;

/// <summary>
/// One row of the speed-test list: a location and its measured latency and speeds. The host is
/// resolved from the location's connection name before measuring; with shareResults each result is
/// sent as an analytics event labelled with the location.
/// </summary>
public class SpeedTestLocation : PropertyChangedBase
{
    private const string EVENT_CATEGORY = "SpeedTest";
    private const string EVENT_ACTION_LATENCY = "Latency";
    private const string EVENT_ACTION_DOWNLOAD = "Download";
    private const string EVENT_ACTION_UPLOAD = "Upload";

    private readonly ISpeedTestService _speedTest;
    private string _host;
    private long? _latency;
    private double? _downloadSpeed;
    private double? _uploadSpeed;

    public SpeedTestLocation(Location location, ISpeedTestService speedTest)
    {
        Location = location;
        _speedTest = speedTest;
    }

    public Location Location { get; }

    public string Name => Location.UserFriendlyName;

    /// <summary>
    /// Milliseconds; null until measured.
    /// </summary>
    public long? Latency
    {
        get => _latency;
        private set => Set(ref _latency, value);
    }

    /// <summary>
    /// Bytes per second; null until measured.
    /// </summary>
    public double? DownloadSpeed
    {
        get => _downloadSpeed;
        private set => Set(ref _downloadSpeed, value);
    }

    /// <summary>
    /// Bytes per second; null until measured.
    /// </summary>
    public double? UploadSpeed
    {
        get => _uploadSpeed;
        private set => Set(ref _uploadSpeed, value);
    }

    public void ResetStatistics()
    {
        Latency = null;
        DownloadSpeed = null;
        UploadSpeed = null;
    }

    public async Task ResolveHost()
    {
        _host = await _speedTest.GetHost(Location.ConnectionName);
    }

    public async Task GetLatency(IAnalyticsController analyticsController, bool shareResults, CancellationToken token)
    {
        Latency = await _speedTest.GetLatency(await GetHost(), token);
        if (shareResults)
        {
            await analyticsController.TriggerEvent(EVENT_CATEGORY, EVENT_ACTION_LATENCY, Location.ConnectionName, (int)Latency.Value);
        }
    }

    public async Task GetSpeeds(IAnalyticsController analyticsController, bool shareResults, CancellationToken token)
    {
        var host = await GetHost();
        DownloadSpeed = await _speedTest.GetDownloadSpeed(host, token);
        UploadSpeed = await _speedTest.GetUploadSpeed(host, token);
        if (shareResults)
        {
            await analyticsController.TriggerEvent(EVENT_CATEGORY, EVENT_ACTION_DOWNLOAD, Location.ConnectionName, (int)DownloadSpeed.Value);
            await analyticsController.TriggerEvent(EVENT_CATEGORY, EVENT_ACTION_UPLOAD, Location.ConnectionName, (int)UploadSpeed.Value);
        }
    }

    private async Task<string> GetHost()
    {
        if (_host is null)
        {
            await ResolveHost();
        }

        return _host;
    }
}
