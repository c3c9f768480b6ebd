using Calvelix.Utilities.Windows.Analytics.Sentry.Options;
using NLog;
using Sentry;
using ILogger = NLog.ILogger;

namespace Calvelix.Utilities.Windows.Analytics.Sentry;

/// <summary>
/// Starts the Sentry SDK with the configured DSN, sample rates and offline cache folder.
/// </summary>
public class SentryManager : IAnalyticsInitializer
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly SentryAnalyticsOptions _options;

    public SentryManager(SentryAnalyticsOptions options)
    {
        _options = options;
    }

    public void Initialize()
    {
        // Disabled options skip Init, so every Sentry call after this does nothing.
        if (!_options.IsEnabled)
        {
            _logger.Warn("Sentry logging is disabled, will not start sentry");

            return;
        }

        _logger.Info("Starting sentry");

        SentrySdk.Init(options =>
        {
            options.Dsn = _options.Dsn;
            options.SampleRate = (float)_options.SampleRate;
            options.TracesSampleRate = _options.TracesSampleRate;
            options.CacheDirectoryPath = _options.CacheDirectoryPath;
        });
    }
}
