using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace Calvelix.Infrastructure.Experiments;

public partial class ExperimentManager
{
    /// <summary>
    /// Fetches the user's experiments, each attempt bounded by the timeout and failed attempts
    /// retried as the options say. The list, with configured overrides applied, is saved to
    /// settings, which announce it; the fetch date is cached for a day. When every attempt fails
    /// the stored experiments stay as they are.
    /// </summary>
    private async Task PrepareExperiments(TimeSpan timeout, string? userId = null)
    {
        for (var attempt = 0; ; attempt++)
        {
            try
            {
                using var cancellationTokenSource = new CancellationTokenSource(timeout);
                var variants = await _experimentClient.GetExperiments(userId ?? string.Empty, cancellationTokenSource.Token);
                var experiments = OverrideExperimentsFromConfig(Map(variants));

                await _settingsStorage.SaveExperiments(experiments);
                _memoryCache.Set(CacheKey, _timeProvider.NowUtc(), _expirationInterval);
                await HandleLocalNetExperiment(experiments);
                return;
            }
            catch (Exception e) when (e is not ExperimentException && attempt < _experimentOptions.RetrieveRetryCount)
            {
                _logger.Warn(e, $"Failed to retrieve experiments, attempt {attempt + 1}");
                await Task.Delay(_experimentOptions.RetrieveRetryInterval);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to prepare experiments");
                return;
            }
        }
    }
}
